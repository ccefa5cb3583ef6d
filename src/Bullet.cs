using UnityEngine;

/// <summary>
/// Base of the weapons' pooled shots. A bullet is free in its weapon's pool while its object is
/// inactive; weapons size their pools from lifeTime.
/// </summary>
public class Bullet : MonoBehaviour
{
    public float lifeTime = 1.0f;
}
