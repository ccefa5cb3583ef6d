/*
 * Keeps a trigger volume a fixed distance behind the player's vehicle every frame. Road objects
 * that reach it while still alive and not hit count as passed by. It reports these to the mission
 * system: +1 for the avoid missions and -1 toward the kill-all and destroy-marked counts. A linked
 * visual can be shown after a delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionDeadline : MonoBehaviour 
{
	public static MissionDeadline instance;
	public GameObject visual; 

	/// <summary>
	/// Distance along z behind the vehicle. With the vehicle at z 100, the deadline sits at z 95.
	/// </summary>
	public float leftBehind = 5; 

	private void Awake() 
	{
		instance = this;
	}

	private void Update() 
	{
		// x and y are pinned to 0, so only z follows the vehicle.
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

		// The delay runs on this component, so disabling its GameObject before the three seconds
		// are up stops the visual from appearing.
		StartCoroutine(EnableVisualCo());
	}

	IEnumerator EnableVisualCo ()
	{
		yield return new WaitForSeconds( 3f );
		visual.SetActive(true);
	}

	private void OnTriggerEnter(Collider other)
	{
		RoadObject ro = other.GetComponent<RoadObject>();
		if (ro == null)
			return;

		// Each check needs health above 0 and IsHit false, meaning the object got past the vehicle
		// untouched.
		if (ro.type == RoadObject.eRoadObjectType.zombie_fat && ro.health > 0 && !ro.IsHit)
		{
			MissionSystem.OnEvent(Mission.eType.AvoidFatZombies, 1f);
			MissionSystem.OnEvent(Mission.eType.KillAllFatZombies, -1);
			if (ro.useZombieMarker == (int)RoadObject.eZombieMarkerType.weapon)
				MissionSystem.OnEvent(Mission.eType.KillMarkedZombies, -1);
		}
		// Strikers count only when the collider that entered is itself a trigger.
		if ((ro.type == RoadObject.eRoadObjectType.zombie_striker) && ro.health > 0 && other.isTrigger)
		{
			if (!ro.IsHit)
			{
				MissionSystem.OnEvent(Mission.eType.AvoidStrikers, 1f);
				MissionSystem.OnEvent(Mission.eType.KillAllStrikers, -1);

				if (ro.useZombieMarker == (int)RoadObject.eZombieMarkerType.weapon)
					MissionSystem.OnEvent(Mission.eType.KillMarkedZombies, -1);
			}
		}
		if (ro.type == RoadObject.eRoadObjectType.barrel && ro.health > 0 && !ro.IsHit)
		{
			MissionSystem.OnEvent(Mission.eType.BlowUpAllBarrels, -1);
			if (ro.useZombieMarker == (int)RoadObject.eZombieMarkerType.weapon)
				MissionSystem.OnEvent(Mission.eType.DestroyMarkedBarrels, -1);
		}

		// Brick roadblocks report only when they carry the weapon marker.
		if ((ro.type == RoadObject.eRoadObjectType.roadblock_brick) && ro.health > 0 && !ro.IsHit && ro.useZombieMarker == (int)RoadObject.eZombieMarkerType.weapon)
			MissionSystem.OnEvent(Mission.eType.DestroyMarkedBarriers, -1);
		

		// Any object whose type value lies between 0 and 100 inclusive counts toward
		// KillAllZombies.
		if ((int)ro.type >= 0 && (int)ro.type <= 100 && ro.health > 0 && !ro.IsHit)
		{
			MissionSystem.OnEvent(Mission.eType.KillAllZombies, -1);

			if (ro.useZombieMarker == (int)RoadObject.eZombieMarkerType.weapon)
				MissionSystem.OnEvent(Mission.eType.KillMarkedZombies, -1);
		}

		// The three jumper variants all count toward the grabber mission.
		if ((ro.type == RoadObject.eRoadObjectType.zombie_jumper || ro.type == RoadObject.eRoadObjectType.zombie_jumper_2 || ro.type == RoadObject.eRoadObjectType.zombie_jumper_3) && ro.health > 0 && !ro.IsHit)
		{
			MissionSystem.OnEvent(Mission.eType.KillAllGrabbers, -1);
			if (ro.useZombieMarker == (int)RoadObject.eZombieMarkerType.weapon)
				MissionSystem.OnEvent(Mission.eType.KillMarkedZombies, -1);
		}
	}
}
