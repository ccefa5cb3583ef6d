/*
 * Road section with two doors. Activate starts a coroutine that turns the doors from ±102 degrees
 * about Y toward zero as the vehicle approaches, and Deactivate puts them back at ±102.
 */
using UnityEngine;
using System.Collections;

public class RoadGate : Road
{

	public GameObject go_left_door;
	public GameObject go_right_door;

	public override void Activate ()
	{
		base.Activate ();
		StartCoroutine (Open ());
	}

	IEnumerator Open ()
	{
		Vector3 fromLeft = new Vector3 (0, 102f, 0f);
		Vector3 toLeft = new Vector3 (0, 0f, 0f);
		
		Vector3 fromRight = new Vector3 (0, -102f, 0f);
		
		Vector3 toRight = new Vector3 (0, 00, 0f);

		while (true) {
			var dist = base.transform.position.z - GameLogic.Instance.vehicle.transform.position.z;
			if (dist > 350) {
				yield return 0;
			}
			// val runs from 0.5 at 350 units away to 1 at 50 units away; e.g. 200 units away gives
			// 0.5 + 0.5 × 0.5 = 0.75. The loop ends at 1 or once the vehicle has passed.
			var val = 0.5f + 0.5f * Mathf.Clamp01 (1f - Mathf.Max (dist - 50f, 0f) / 300f);
 			
			go_left_door.transform.localRotation = Quaternion.Euler (
				Util.Coserp (fromLeft, toLeft, val));
			
			go_right_door.transform.localRotation = Quaternion.Euler (
				Util.Coserp (fromRight, toRight, val));
			
			if (val >= 1f || dist < 0f) {
				break;
			}
			
			yield return 0;
		}
	}
	
	public override void Deactivate ()
	{
		base.Deactivate ();
		Vector3 fromLeft = new Vector3 (0, 102f, 0f);

		Vector3 fromRight = new Vector3 (0, -102f, 0f);
		
		go_left_door.transform.localRotation = Quaternion.Euler (fromLeft);
		go_right_door.transform.localRotation = Quaternion.Euler (fromRight);
	}
}
