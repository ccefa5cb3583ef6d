using UnityEngine;

/// <summary>
/// Billboard: keeps the object turned toward its target, e.g. a zombie marker toward the camera.
/// </summary>
public class AlwaysLookAt : MonoBehaviour
{
	public Transform target;

	void Update()
	{
		if (target != null)
			transform.LookAt(target);
	}
}
