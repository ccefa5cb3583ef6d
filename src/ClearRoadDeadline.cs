using UnityEngine;

/// <summary>
/// The MissionDeadline of the clear-the-road challenge: it trails the vehicle the same way, and a
/// zombie reaching it was left behind alive and unhit, which counts against the kill-all task.
/// </summary>
public class ClearRoadDeadline : MissionDeadline
{
	public static new ClearRoadDeadline instance;

	private void Awake()
	{
		instance = this;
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
