using UnityEngine;

public class PinchZoom : MonoBehaviour 
{
	/// <summary>
	/// Positive when the fingers move together, negative when they spread, zero without exactly two
	/// touches.
	/// </summary>
	public float pinchDelta = 0;
	public float perspectiveZoomSpeed = 0.5f;     // The rate of change of the field of view in perspective mode.
	public float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.

	// Update is called once per frame
	void Update ()
	{
		// If there are two touches on the device...
		if (Input.touchCount == 2)
		{
			// Store both touches.
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);
			
			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
			
			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
			
			// Find the difference in the distances between each frame.
			pinchDelta = (prevTouchDeltaMag - touchDeltaMag) * orthoZoomSpeed;
		}
		else
			pinchDelta = 0;
	}
}
