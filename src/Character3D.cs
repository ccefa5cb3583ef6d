using UnityEngine;

/// <summary>
/// The 3D model of a story character, loaded as Resources "Character3D_&lt;id&gt;".
/// </summary>
public class Character3D : MonoBehaviour
{
}
