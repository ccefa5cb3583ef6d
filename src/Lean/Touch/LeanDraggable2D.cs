namespace Lean.Touch
{
	// This script allows you to drag the current GameObject
	[UnityEngine.RequireComponent(typeof(UnityEngine.Collider2D))]
	public class LeanDraggable2D : UnityEngine.MonoBehaviour
	{
		// This stores the layers we want the raycast to hit (make sure this GameObject's layer is included!)
		[UnityEngine.Tooltip("This stores the layers we want the raycast to hit (make sure this GameObject's layer is included!)")]
		public UnityEngine.LayerMask LayerMask = -5;

		/// <summary>
		/// Only one finger drags at a time, and a later finger landing on this object takes over.
		/// </summary>
		private LeanFinger draggingFinger;
		
		/// <summary>
		/// Subscribe and unsubscribe are paired, so a disabled object gets no finger events.
		/// </summary>
		protected virtual void OnEnable()
		{
			// Hook into the events we need
			LeanTouch.OnFingerDown += OnFingerDown;
			LeanTouch.OnFingerUp   += OnFingerUp;
		}
		
		protected virtual void OnDisable()
		{
			// Unhook the events
			LeanTouch.OnFingerDown -= OnFingerDown;
			LeanTouch.OnFingerUp   -= OnFingerUp;
		}

		protected virtual void LateUpdate()
		{
			// Moving in screen space keeps the object's depth, because the z from
			// WorldToScreenPoint is carried back.
			if (draggingFinger != null && UnityEngine.Camera.main != null)
			{
				// Calculate the destination screen position (where the finger is trying to drag this GameObject to)
				UnityEngine.Vector3 screenPosition = UnityEngine.Camera.main.WorldToScreenPoint(transform.position);
				
				// Modify the screen position by the finger's delta position
				screenPosition += (UnityEngine.Vector3)draggingFinger.DeltaScreenPosition;
				
				// Convert the new screen position back into world space, and set the new position
				transform.position = UnityEngine.Camera.main.ScreenToWorldPoint(screenPosition);
			}
		}

		private void OnFingerDown(LeanFinger finger)
		{
			// Raycast information
			UnityEngine.Vector3 ray = finger.GetWorldPosition(1.0f);
			UnityEngine.Collider2D hit = UnityEngine.Physics2D.OverlapPoint(ray, LayerMask);
			
			// Was this finger pressed down on this GameObject?
			if (hit != null && (IsChildOf(hit.transform)))
			{
				draggingFinger = finger;
			}
		}
		
		private void OnFingerUp(LeanFinger finger)
		{
			// Was the finger we're using let go?
			if (finger == draggingFinger)
			{
				draggingFinger = null;
			}
		}

		/// <summary>
		/// True when target is this transform or any descendant of it. Null ends the walk past the
		/// root.
		/// </summary>
		private bool IsChildOf(UnityEngine.Transform target)
		{
			if (target != null)
			{
				if (target == transform)
				{
					return true;
				}

				return IsChildOf(target.parent);
			}

			return false;
		}
	}
}
