using UnityEngine;
using System.Collections;

/// <summary>
/// Trigger that trails the vehicle in the clear-the-road challenge. A zombie reaching it was left
/// behind alive and unhit, which counts against the kill-all task.
/// </summary>
public class ClearRoadDeadline : MonoBehaviour 
{
	public static ClearRoadDeadline instance;
	public GameObject visual; 

	public float leftBehind = 5; 

	private void Awake() 
	{
		instance = this;
	}

	private void Update() 
	{
		// Stays on x=0, y=0, leftBehind units behind the vehicle.
		Vector3 pos = transform.position;
		pos.x = 0;
		pos.y = 0;
		pos.z = GameLogic.Instance.vehicle.transform.position.z - leftBehind;
		transform.position = pos;
	}

	public void EnableVisual ()
	{
		if (visual == null)
			return;

		StartCoroutine(EnableVisualCo());
	}

	IEnumerator EnableVisualCo ()
	{
		// The visual appears 3 seconds after the request.
		yield return new WaitForSeconds( 3f );
		visual.SetActive(true);
	}

	private void OnTriggerEnter(Collider other)
	{
		RoadObject ro = other.GetComponent<RoadObject>();
		if (ro == null)
			return;

		// Every type value from 0 to 100 is a zombie.
		if ((int)ro.type >= 0 && (int)ro.type <= 100 && ro.health > 0 && !ro.IsHit)
			MissionSystem.OnEvent(Mission.eType.KillAllZombies, -1);
	}
}
