/*
 * Builds the road out of pooled sections. RoadPool instantiates enough copies of each section in a
 * fixed ID sequence, and its Spawn hands them out in that order, cycling.
 * RoadGenerator.SetDistanceTaken takes the distance travelled, spawns sections ahead, retires the
 * first section with mission leave and reach events, passes the current or next section to
 * RoadEffect for fog, and steers the road curve. InitFixRoadList must run before the pool's first
 * Init, because prewarming reads the sequence.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RoadItem
{
	public Road.eID ID;
	public string prefabName;
	public float length;
}

[System.Serializable]
public class RoadPool
{
	public List<RoadItem> prefabs;
	List<Road> actived_objects = new List<Road> ();
	List<Road> deactived_objects = new List<Road> ();
	
	/// <summary>
	/// Road IDs in spawn order; actualFixRoadIndex is the next one to hand out.
	/// </summary>
	private List<Road.eID> fixRoadList;
	private int actualFixRoadIndex;
	
	
	private Transform parent;
	private bool initied = false;
	
	/// <summary>
	/// The first call prewarms copies for the current sequence; later calls only return every
	/// active road to the idle list. Either way, each idle road then has ResetParams called.
	/// </summary>
	public void Init (Transform parent)
	{
		if (!initied) {
			this.parent = parent;
			PreWarm ();
			initied = true;
		} else {
			for (var i = actived_objects.Count - 1; i >= 0; i--) {
				this.DeSpawn (actived_objects [i]);
			}
		}
		
		foreach (var r in deactived_objects) {
			r.ResetParams ();
		}
		
		
	}

	public List<Road> GetActiveRoads ()
	{
		return actived_objects;
	}

	public void InitFixRoadList (List<Road.eID> pFixRoadList)
	{
		if (DEBUG_Game.TestRoads.Count > 2) {
			pFixRoadList = DEBUG_Game.TestRoads;
		}
		actualFixRoadIndex = 0;
		fixRoadList = pFixRoadList;
	}
	
	/// <summary>
	/// Counts, for each ID, the most copies needed at once by walking the cycle from z 50 until 500
	/// is passed, from every start index. E.g. A (200), B (100): starting at A gives A 3, B 2;
	/// starting at B gives B 2, A 2; the maxima A 3, B 2 are returned.
	/// </summary>
	public Dictionary<Road.eID, int> GetNeededRoadList ()
	{
		var roadNeeds = new Dictionary<Road.eID, int> ();
		//Default start pattern
		var startDist = 50f;
		var endDist = 500f;
		
		for (var i = 0; i < fixRoadList.Count; i++) {
			var posez = startDist;
			var actId = GetProperID (i);
			
			var oneIter = new Dictionary<Road.eID, int> ();
			oneIter.Add (fixRoadList [actId], 1);
			
			actId = GetProperID (actId + 1);
			while (posez < endDist) {
				posez += GetRoadLength (fixRoadList [actId]);
				if (oneIter.ContainsKey (fixRoadList [actId])) {
					oneIter [fixRoadList [actId]]++;
				} else {
					oneIter.Add (fixRoadList [actId], 1);
				}
				actId = GetProperID (actId + 1);
			} 
			
			foreach (var k in oneIter.Keys) {
				if (!roadNeeds.ContainsKey (k)) {
					roadNeeds.Add (k, oneIter [k]);
				} else {
					roadNeeds [k] = Mathf.Max (roadNeeds [k], oneIter [k]);
				}
			}
		}
		
		return roadNeeds;
	}
	
	/// <summary>
	/// Wraps by one cycle only, so valid input runs from minus Count to twice Count minus one; e.g.
	/// Count 4 maps 5 to 1 and -1 to 3.
	/// </summary>
	public int GetProperID (int id)
	{
		var properId = id;
		if (id < 0)
			properId += fixRoadList.Count;
		
		if (id >= fixRoadList.Count)
			properId -= fixRoadList.Count;
		
		return properId;
	}
	
	public float GetRoadLength (Road.eID rID)
	{
		var length = 0f;
		foreach (var r in prefabs) {
			if (r.ID == rID) {
				length = r.length;
				break;
			}
		}
		return length;
	}
	
	/// <summary>
	/// Instantiates each needed copy from Resources, parked, inactive and linked to its RoadItem.
	/// The count applies per matching prefab entry, so calling this again adds another full set.
	/// </summary>
	public void PreWarm ()
	{
		var needed = GetNeededRoadList ();
		
		foreach (var r in prefabs) {
			foreach (var neededItem in needed.Keys) {
				if (neededItem == r.ID) {
					for (var i = 0; i < needed[neededItem]; i++) {
						var prefab = GameObject.Instantiate (Resources.Load (r.prefabName, typeof(Road))) as Road;
						prefab.transform.position = new Vector3 (-10000f, -10000f, -10000f);
						prefab.transform.parent = parent;
						prefab.item = r;
						prefab.gameObject.SetActive (false);
						deactived_objects.Add (prefab);
					}
				}
			}
		}
	}
	
	private static Dictionary<Road.eType, List<Road.eType>> WhereCanWeGo = new Dictionary<Road.eType, List<Road.eType>> ();
	
	public Road Spawn (Vector3 pos, Quaternion rot, int distance)
	{
		Road t = null;
		
		if (fixRoadList != null) {
			// Takes the next ID in the sequence and the first idle road with it; when none is
			// idle, it logs an error and falls back to a desert1 road.
			t = GetAvailableRoadByID (fixRoadList [actualFixRoadIndex]);
			if (t == null) {
				Debug.LogError ("Nincs " + fixRoadList [actualFixRoadIndex] + " tipusu road! Javitani kell!!");
				t = GetAvailableRoadByID (Road.eID.desert1);
			}
			// Advances cyclically; e.g. with 3 IDs the index goes 0, 1, 2, 0.
			actualFixRoadIndex = ((actualFixRoadIndex + 1) % fixRoadList.Count);
		}
		
		deactived_objects.Remove (t);
		actived_objects.Add (t);
		t.transform.position = pos;
		t.transform.rotation = rot;
		t.Activate ();
		t.gameObject.SetActive (true);
		
		return t;
	}

	public Road GetFirstActiveRoad ()
	{
		return actived_objects.Count > 0 ? actived_objects [0] : null;
	}
	public Road GetActiveRoadByIdx (int idx)
	{
		return idx >= 0 && idx < actived_objects.Count ? actived_objects [idx] : null;
	}
	public Road GetLastRoad ()
	{
		return actived_objects.Count > 0 ? actived_objects [actived_objects.Count - 1] : null;
	}
	
	Road GetAvailableRoadByID (Road.eID roadId)
	{
		foreach (var r in deactived_objects) {
			if (r.ID == roadId) {
				return r;
			}
		}
		return null;
	}
	
	public void DeSpawn (Road t)
	{
		t.Deactivate ();
		actived_objects.Remove (t);
		deactived_objects.Add (t);
		t.gameObject.SetActive (false);
		t.transform.position = new Vector3 (-10000f, -10000f, -10000f);
	}

	public bool HasRoadOnPoolByID (Road.eID roadId)
	{
		if (prefabs != null) {
			foreach (var p in prefabs) {
				if (p.ID == roadId) {
					return true;
				}
			}
		}
		return false;
	}

}

public class RoadGenerator : MonoBehaviour
{
	/// <summary>
	/// A new section is spawned while the last one ends less than this far ahead of the distance
	/// taken.
	/// </summary>
	public float GenerateDistance = 300f;
	public float DeleteDistance = 20f;
	public GameObject vehicleBlocker;

	public GameObject forest_bg;
	public GameObject city_bg;

	private float defaultSkyBoxRot = 173f;

	/// <summary>
	/// Start and target direction of the current curve segment; the applied direction is lerped
	/// between them.
	/// </summary>
	private Vector4 roadCurve1;
	private Vector4 roadCurve2;
	private float roadCurveStartedDistance = 0f;
	private bool isRoadCurving = false;

	private const float CURVE_DISTANCE = 100f;

	private enum eCurveState
	{
		straight,
		left,
		right,
		up,
		down
	}
	
	private float curveStateCount = 0;
	private eCurveState curveState = eCurveState.straight;

	private RoadControll roadControll;
	public RoadPool pool;
	private Road lastRoad;
	[HideInInspector]
	public List<ZParticle> roadParticles;
	[HideInInspector]
	public RoadEffect roadEffect;
	[HideInInspector]
	AmbientEffects ambientEffects;
	
	private float distance = 0f;
	
	void Awake ()
	{
		roadEffect = GetComponent<RoadEffect> ();
		ambientEffects = GetComponent<AmbientEffects> ();
	}
	
	void Start ()
	{
		
	}

	/// <summary>
	/// Sets up the sequence and the pool, spawns the first section at z sP, shows the background
	/// that matches its type, and sets fog from it scaled by quality.
	/// </summary>
	public void Init (List<Road.eID> pFixRoadList, float sP = 0f)
	{
		roadEffect.Init ();

		pool.InitFixRoadList (pFixRoadList);
		pool.Init (transform);

		lastRoad = pool.Spawn (new Vector3 (0f, 0f, sP), Quaternion.identity, 0);

		if (lastRoad.type == Road.eType.forest) {
			forest_bg.gameObject.SetActive (true);
		}
		if (lastRoad.type == Road.eType.urban) {
			city_bg.gameObject.SetActive (true);
		}

		// Fog distances are scaled by qualityMod / 300; e.g. low gives 190/300, so a fogMin of 150
		// becomes 95.
		float qualityMod = 300f; 

		switch (User.Quality) {
		case eQuality.low:
			qualityMod = 190;
			break;
		case eQuality.medium:
			qualityMod = 230;
			break;
		case eQuality.high:
			qualityMod = 260;
			break;
		case eQuality.ultra:
			qualityMod = 300;
			break;
		}

		RenderSettings.fogStartDistance = lastRoad.fogMin * (qualityMod / 300f);
		RenderSettings.fogEndDistance = lastRoad.fogMax * (qualityMod / 300f);
		
		defaultSkyBoxRot = RenderSettings.skybox.GetFloat ("_Rotation");
		
		roadControll = GameObject.Find ("CGame").GetComponent<RoadControll> ();
		roadCurve1 = roadCurve2 = Vector4.zero;
		roadCurveStartedDistance = 0f;
		isRoadCurving = false;
				
		// Turret mode leaves the road direction untouched here and in UpdateRoadCurve.
		if (!GameLogic.Instance.gameMode.IsTurretMode) {
			roadControll.Direction = roadCurve1;
		}
		vehicleBlocker.SetActive (false);
		AmbientSoundManager.Instance.Init (lastRoad);
	}

	/// <summary>
	/// Swaps in a new sequence, returns the last road, instantiates a further set of needed copies
	/// and spawns the first section at the origin.
	/// </summary>
	public void ReInitPool (List<Road.eID> pFixRoadList)
	{
		pool.InitFixRoadList (pFixRoadList);
		if (lastRoad != null) {
			pool.DeSpawn (lastRoad);
		}
		pool.PreWarm ();
		lastRoad = pool.Spawn (Vector3.zero, Quaternion.identity, 0);
	}


	const float eMinParticleGenDist = 100f;
	public void SetDistanceTaken (float d)
	{
		AmbientSoundManager.Instance.OnDistanceTaken (d);

		distance = d;
		// Spawns sections end to end until the last one ends more than GenerateDistance ahead;
		// e.g. a last road at z 200 with length 300 and GenerateDistance 300 spawns once distance
		// passes 200.
		while (distance > lastRoad.transform.position.z + lastRoad.length - GenerateDistance) {
			var t = lastRoad;
			lastRoad = pool.Spawn (lastRoad.transform.position + Vector3.forward * (lastRoad.length), Quaternion.identity, (int)distance);
			AmbientSoundManager.Instance.SetNewRoad (lastRoad);
		}
		
		var act = pool.GetFirstActiveRoad ();
		
		var distanceFromCurrent = distance - act.transform.position.z;
		// Sections longer than 100 units treat their last 100 units as the blend zone toward the
		// next section.
		var curr_len = act.length > 100f ? act.length - 100f : act.length;
		
		// The first section is retired once the vehicle is DeleteDistance past its end. This fires
		// a leave event for its type and a reach event for the new first section.
		if (distance - act.transform.position.z >= act.length + DeleteDistance) {
			if (act != null) {
				switch (act.type) {
				case Road.eType.urban:
					MissionSystem.OnEvent (Mission.eType.GetOutOfCity);
					break;
				case Road.eType.desert:
					MissionSystem.OnEvent (Mission.eType.GetOutOfDesert);
					break;
				case Road.eType.forest:
					MissionSystem.OnEvent (Mission.eType.GetOutOfForest);
					break;
				case Road.eType.tunnel:
					MissionSystem.OnEvent (Mission.eType.GetOutOfTunnel);
					break;
				}
			}
			
			pool.DeSpawn (act);

			act = pool.GetFirstActiveRoad ();
			
			if (act != null) {
				switch (act.type) {
				case Road.eType.urban:
					MissionSystem.OnEvent (Mission.eType.ReachCity);
					break;
				case Road.eType.desert:
					MissionSystem.OnEvent (Mission.eType.ReachDesert);
					break;
				case Road.eType.forest:
					MissionSystem.OnEvent (Mission.eType.ReachForest);
					break;
				case Road.eType.tunnel:
					MissionSystem.OnEvent (Mission.eType.ReachTunnel);
					break;
				}
			}

		} else {
			// Inside the last 100 units, the next section, when there is one, is passed to the fog
			// blend.
			if (distanceFromCurrent >= act.length - 100f) {//Vege kozelit a road-nak
				//Elkezdunk mixelni a koveteovel
				act = pool.GetActiveRoadByIdx (1);
			}
			if (act == null) {
				act = pool.GetFirstActiveRoad ();
			}
		}


		// Blend length left: e.g. a length of 400 gives curr_len 300, and 320 units in gives dDiff
		// 100 - 20 = 80.
		var dDiff = 100f - (distanceFromCurrent - curr_len);
		roadEffect.UpdateRoadEffects (act, distanceFromCurrent, curr_len, d, dDiff);

		UpdateRoadCurve ();
	
		lastActivatedRoad = act;
	}
	
	/// <summary>
	/// Every CURVE_DISTANCE units, the target becomes the new start and a new target is chosen. In
	/// between, the direction is lerped by progress through the segment, e.g. 50 units in gives the
	/// midpoint.
	/// </summary>
	void UpdateRoadCurve ()
	{
		if (distance - roadCurveStartedDistance > CURVE_DISTANCE) {
			roadCurve1 = roadCurve2;
			var isUrban = pool.GetFirstActiveRoad ().type == Road.eType.urban;

			curveStateCount++;
			// After five segments in one state, the chance to switch rises by 0.1 per segment:
			// count 6 gives 0.1, count 15 gives 1. From straight, Range(1, 5) picks one of the
			// four turns or slopes.
			if (curveStateCount > 5 && UnityEngine.Random.value < (curveStateCount - 5) / 10f) {
				if (curveState == eCurveState.straight) {
					curveState = (eCurveState)UnityEngine.Random.Range (1, 5);
					curveStateCount = 0;
				} else {
					curveState = eCurveState.straight;
					curveStateCount = 0;
				}
			}

			if (User.IsCompletedTutorial (MenuTutorial.eID.controls)) {
				switch (curveState) {
				case eCurveState.straight:
					roadCurve2 *= 0.8f;
					break;
				case eCurveState.left:
					roadCurve2 += new Vector4 (Random.Range (-0.5f, -0.2f), 
					                           0, 0, 0);
					break;
				case eCurveState.right:
					roadCurve2 += new Vector4 (Random.Range (0.2f, 0.5f), 
					                           0, 0, 0);
					break;
				case eCurveState.up:
					roadCurve2 += new Vector4 (0, Random.Range (0f, 0.15f), 
					                           0, 0);
					break;
				case eCurveState.down:
					roadCurve2 += new Vector4 (0, Random.Range (-0.4f, 0f), 
					                           0, 0);
					break;
				}
			} else {
				roadCurve2 = Vector4.zero;
			}

			roadCurveStartedDistance = distance;
		}

		if (GameLogic.Instance != null && !GameLogic.Instance.gameMode.IsTurretMode) {
			roadControll.Direction = Vector4.Lerp (roadCurve1, roadCurve2, (distance - roadCurveStartedDistance) / CURVE_DISTANCE);
		}
	}
	
	public Road GetActualRoad ()
	{
		return pool.GetFirstActiveRoad ();
	}
	
	public float GetLastRoadEndZ ()
	{
		return lastRoad.transform.position.z;
	}
	
	public Road GetLastRoad ()
	{
		return lastRoad;
	}
	
	Road lastActivatedRoad;

	public void OnRestartGame ()
	{
		roadEffect.Reset ();
		var desp = pool.GetFirstActiveRoad ();
		while (desp != null) {
			pool.DeSpawn (desp);
			desp = pool.GetFirstActiveRoad ();
		}
	}
	
	public void EnableVehicleBlocker ()
	{
		vehicleBlocker.gameObject.SetActive (true);
		// Places the blocker at x 0, 10 units behind the vehicle, keeping its height.
		vehicleBlocker.gameObject.transform.position = new Vector3 (
			0,
			vehicleBlocker.transform.position.y,
			GameLogic.Instance.vehicle.transform.position.z - 10f);
	}
	
	public RoadObjectPattern.ePattern GetPattern (float posZ)
	{
		var pattern = RoadObjectPattern.ePattern.General;
		if (GameLogic.Instance.gameMode.IsTurretMode) {
			return pattern;
		}
		
		var actives = pool.GetActiveRoads ();
		foreach (var a in actives) {
			// Bounds are inclusive, so at a shared boundary the earlier-spawned section wins;
			// turret mode always uses General.
			if (posZ >= a.transform.position.z && posZ <= a.transform.position.z + a.length) {
				pattern = a.GetPatternType (posZ);
				break;
			}
		}
		return pattern;
	}

	public Road GetRoad (float posZ)
	{
		// z values below 1 are looked up at 1.
		posZ = Mathf.Max (1f, posZ);
		Road road = null;
		var actives = pool.GetActiveRoads ();
		foreach (var a in actives) {
			if (posZ >= a.transform.position.z && posZ <= a.transform.position.z + a.length) {
				road = a;
				break;
			}
		}
		return road;
	}

	public Road.eType GetType (float posZ)
	{
		// Desert is reported when no active section covers posZ.
		var type = Road.eType.desert;
		var road = GetRoad (posZ);
		if (road != null) {
			type = road.type;
		}
		return type;
	}

	public bool IsInNoObjectArea (Vector3 pos, RoadObject.eRoadObjectType ro_type)
	{
		// Positions outside every active section are never in a no-object area.
		var road = GetRoad (pos.z);
		if (road == null)
			return false;

		return road.IsInNoObjectArea (pos, ro_type);
	}
}
