namespace Lean.Touch
{
	// This script allows you to drag the current GameObject
	[UnityEngine.RequireComponent(typeof(UnityEngine.Collider))]
	[UnityEngine.RequireComponent(typeof(UnityEngine.Rigidbody))]
	public class LeanDraggable3DInertia : UnityEngine.MonoBehaviour
	{
		// This stores the layers we want the raycast to hit (make sure this GameObject's layer is included!)
		[UnityEngine.Tooltip("This stores the layers we want the raycast to hit (make sure this GameObject's layer is included!)")]
		public UnityEngine.LayerMask LayerMask = -5;

		private LeanFinger draggingFinger;

		/// <summary>
		/// Cached on first enable. RequireComponent guarantees the Rigidbody exists.
		/// </summary>
		private UnityEngine.Rigidbody body;
		
		protected virtual void OnEnable()
		{
			if (body == null)
			{
				body = GetComponent<UnityEngine.Rigidbody>();
			}

			// Hook into the events we need
			LeanTouch.OnFingerDown += OnFingerDown;
			// Subscribe and unsubscribe are paired, so a disabled object gets no finger events.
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
			// Velocity is zeroed every dragged frame so physics does not pull the object away from
			// the finger.
			if (draggingFinger != null && UnityEngine.Camera.main != null)
			{
				// Calculate the destination screen position (where the finger is trying to drag this GameObject to)
				UnityEngine.Vector3 screenPosition = UnityEngine.Camera.main.WorldToScreenPoint(transform.position);
				
				// Modify the screen position by the finger's delta position
				screenPosition += (UnityEngine.Vector3)draggingFinger.DeltaScreenPosition;
				
				// Convert the new screen position back into world space, and set the new position
				transform.position = UnityEngine.Camera.main.ScreenToWorldPoint(screenPosition);

				// Cancel any existing velocity
				body.velocity = UnityEngine.Vector3.zero;
			}
		}

		private void OnFingerDown(LeanFinger finger)
		{
			// Raycast information
			UnityEngine.Ray ray = finger.GetRay();
			UnityEngine.RaycastHit hit;
			
			// Was this finger pressed down on this GameObject?
			if (UnityEngine.Physics.Raycast(ray, out hit, float.PositiveInfinity, LayerMask) && (IsChildOf(hit.transform)))
			{
				draggingFinger = finger;
			}
		}
		
		private void OnFingerUp(LeanFinger finger)
		{
			// Was the finger we're using let go?
			if (finger == draggingFinger)
			{
				// On release, the finger's movement over the last 0.1 seconds becomes the throw
				// velocity.
				draggingFinger = null;
				
				// Calculate the destination screen position (where the finger is trying to drag this GameObject to)
				UnityEngine.Vector3 screenPosition = UnityEngine.Camera.main.WorldToScreenPoint(transform.position);
				
				// Modify the screen position by the finger's delta position
				screenPosition += (UnityEngine.Vector3)finger.GetSnapshotDelta(0.1f);
				
				// Convert the new screen position back into world space
				UnityEngine.Vector3 newWorldPosition = UnityEngine.Camera.main.ScreenToWorldPoint(screenPosition);
				
				// Work out how much we've moved (how much the finger is trying to drag this GameObject by)
				UnityEngine.Vector3 newWorldDelta = newWorldPosition - transform.position;
				
				// Set the inertial velocity to match this
				body.velocity = newWorldDelta / 0.1f;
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
