using UnityEngine;

/// <summary>
/// Keeps the object on its target, e.g. a glowing eye on an animated or ragdolled zombie's head.
/// </summary>
public class KeepAttached : MonoBehaviour
{
	public Transform target;

	// LateUpdate, so the target's animated pose of this frame is already set.
	void LateUpdate()
	{
		if (target != null)
		{
			transform.position = target.position;
			transform.rotation = target.rotation;
		}
	}
}
