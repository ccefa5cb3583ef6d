namespace Lean.Touch
{
	// This component will update its LineRenderer to match the drag pattern of the current finger
	public class LeanDragLine : LeanDragTrail
	{
		/// <summary>
		/// The line always has two points, the touch start and the current position, both at
		/// Distance from the camera.
		/// </summary>
		protected override void WritePositions(UnityEngine.LineRenderer line, LeanFinger finger)
		{
			// Grab the points involved
			UnityEngine.Vector3 a = finger.GetStartWorldPosition(Distance);
			UnityEngine.Vector3 b = finger.GetWorldPosition(Distance);
			
			// Set how many points our LineRenderer will have
			line.SetVertexCount(2);
			
			// Update them
			line.SetPosition(0, a);
			line.SetPosition(1, b);
		}
	}
}
