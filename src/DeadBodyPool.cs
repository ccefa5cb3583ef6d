/*
 * Keeps pooled body objects along the road. PutBody takes one from the pool at a given pose and
 * tracks it. UpdatePool hands back the bodies that have been left behind, and DeactivateBodies
 * hands back every tracked body at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeadBodyPool : MonoBehaviour
{
	public Pool pool;
	public static DeadBodyPool Instance;
	List<PoolObject> active_bodies = new List<PoolObject> ();

	void Awake ()
	{
		pool.Init (transform);
		foreach (var b in pool.deactived_objects) {
			b.gameObject.SetActive (false);
		}
		Instance = this;
	}

	public void UpdatePool (float distance)
	{
		if (GameLogic.Instance == null || GameLogic.Instance.vehicle == null) {
			return;
		}
		var new_actives = new List<PoolObject> ();
		for (var i = active_bodies.Count - 1; i >= 0; i--) {
			var obj = active_bodies [i];
			// A body is returned once the distance passes 30 units beyond its z, and only while
			// the game is in progress; e.g. a body at z 100 goes at distance 131.
			if (distance > obj.transform.position.z + 30f && GameLogic.Instance.State == GameLogic.eState.inprogress) {
				obj.Deactivate ();
				obj.gameObject.SetActive (false);
			} else {
				new_actives.Add (obj);
			}
		}
		active_bodies = new_actives;
	}

	public void PutBody (Vector3 pos, Quaternion rot)
	{
		var spawned = pool.Spawn (pos, rot, true);
		if (spawned != null) {
			spawned.gameObject.SetActive (true);
			active_bodies.Add (spawned);
		}
	}

	public void DeactivateBodies ()
	{
		for (var i = 0; i < active_bodies.Count; i++) {
			active_bodies [i].gameObject.SetActive (false);
			active_bodies [i].Deactivate ();
		}
		active_bodies.Clear ();
	}
}
