/*
 * Pool is a generic object pool. Init parents it and may prewarm max objects, Spawn moves a random
 * idle object to the active list and places it, and DeSpawn parks it far away and disabled.
 * HealthBarPool uses one to hang health bars under target transforms at a given height, and its
 * UpdatePool hands back bars whose parent object has been switched off.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Pool
{
	private int generateMax;
	public bool prewarm;
	public bool canGenerateNewObject;
	public List<PoolObject> prefab = new List<PoolObject>();
	public List<PoolObject> prefab_lod = new List<PoolObject>();
	public int max = 1;

	private Transform parent;

	public List<PoolObject> actived_objects = new List<PoolObject> ();
	public List<PoolObject> deactived_objects = new List<PoolObject> ();

	public void Init (Transform parent)
	{
		this.parent = parent;
		generateMax = max * 2;
		// At medium quality or lower, the list is swapped for the LOD prefabs when any exist, so
		// created objects come from that list.
		if (User.Quality <= eQuality.medium && prefab_lod.Count > 0) {
			prefab = prefab_lod;
		}
		if (prewarm) {
			PreWarm ();
		}
	}

	void PreWarm ()
	{
		for (var i = 0; i < max; i++) {
			CreateNewObject ();
		}
	}

	void CreateNewObject ()
	{
		var t = (PoolObject)UnityEngine.Object.Instantiate (prefab [UnityEngine.Random.Range (0, prefab.Count)]);
		t.SetPool (this);
		t.transform.position = new Vector3 (-10000f, -10000f, -10000f);
		t.transform.parent = parent;
		t.PreWarm ();
		t.enabled = false;
		deactived_objects.Add (t);
	}

	public PoolObject Spawn (Vector3 pos, Quaternion rot, bool needActivate = true, bool forceCreate = false)
	{
		PoolObject t = null;
		if (deactived_objects.Count > 0) {
			t = deactived_objects [UnityEngine.Random.Range (0, deactived_objects.Count)];
			deactived_objects.Remove (t);
			actived_objects.Add (t);
		} else {
			if (canGenerateNewObject || forceCreate) {
				CreateNewObject ();
				// The idle list was empty before CreateNewObject, so this pick is always the
				// object just created.
				t = deactived_objects [UnityEngine.Random.Range (0, deactived_objects.Count)];
				deactived_objects.Remove (t);
				actived_objects.Add (t);
			}
		}
		
		if (t != null) {
			t.transform.position = pos;
			t.transform.rotation = rot;
			t.enabled = true;
			t.Activate ();
		}
		return t;
	}

	public void DeSpawn (PoolObject t)
	{
		if (t == null || !t.enabled) {
			return;
		}
		t.Deactivate ();
		t.enabled = false;
		t.transform.position = new Vector3 (-10000f, -10000f, -10000f);
		actived_objects.Remove (t);
		// The Contains check keeps an object from being listed twice when DeSpawn is re-entered
		// through t.Deactivate.
		if (!deactived_objects.Contains(t)) {
			deactived_objects.Add (t);
		}
	}
}

public class HealthBarPool : MonoBehaviour
{

	public Pool pool;
	public static HealthBarPool Instance;
	List<PoolObject> actives = new List<PoolObject>();

	void Awake ()
	{
		Instance = this;
		pool.Init (transform);
	}

	public void UpdatePool (float distance)
	{
		if (GameLogic.Instance == null || GameLogic.Instance.vehicle == null) {
			return;
		}
		var new_actives = new List<PoolObject> ();
		for (var i = actives.Count-1; i >= 0; i--) {
			var bar = actives [i];
			// A bar whose parent object was switched off is moved back under the pool and
			// returned; the others are kept, in reversed order.
			if (!bar.transform.parent.gameObject.activeSelf) {
				bar.transform.parent = this.transform;
				bar.Deactivate();	
			} else {
				new_actives.Add(bar);
			}
		}
		actives = new_actives;
	}

	public HealthBar Get (Transform t, float height)
	{
		// Spawn returns null when the pool is empty and cannot grow, so Get then returns null.
		var hp_obj = pool.Spawn (Vector3.zero, Quaternion.identity, true);
		if (hp_obj != null) {
			hp_obj.transform.parent = t;
			hp_obj.transform.localPosition = Vector3.up * height;
			hp_obj.transform.localRotation = Quaternion.identity;
			actives.Add (hp_obj);
			return (HealthBar)hp_obj;
		}
		return null;
	}

	public void Put (HealthBar hb)
	{
		actives.Remove (hb);
		hb.transform.parent = this.transform;
		hb.transform.localPosition = new Vector3 (10000f, 10000f, 10000f);
		hb.Deactivate ();
	}

	public void Deactivate ()
	{
		for (var i = 0; i < actives.Count; i++) {
			actives [i].Deactivate ();
		}
	}
}
