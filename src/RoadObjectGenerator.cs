/*
 * Spawns pooled road objects such as zombies, obstacles and pickups ahead of the vehicle from
 * pattern prefabs, and returns them to their pools once they fall behind. InitPool loads the
 * pattern root for the current game mode and registers one pool per object type, and Init then
 * filters that root down to the patterns usable on this level and places the first one at z 0.
 * After that, each SetDistanceTaken call despawns objects left behind, spawns pattern elements
 * that have come within GenerateDistance, and chains a new pattern onto the end of the current one
 * as it runs out. The calls share distanceTaken, lastPattern and the patternId cursor, so InitPool
 * must run before Init, and Init before SetDistanceTaken.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class RoadObjectGenerator : MonoBehaviour {
	/// <summary>
	/// Assigned in InitPool after the debug check, so it is not set by this class while road
	/// objects are disabled.
	/// </summary>
	public static RoadObjectGenerator Instance;
	
	/// <summary>
	/// Pattern roots, one per mode; Init activates the root matching LevelMode, and any mode other
	/// than challenge or endurance reads PatternList.
	/// </summary>
	Transform ChallengePatternList;
	Transform EndurancePatternList;
	Transform PatternList;
	public Transform patternsParent;
	
	/// <summary>
	/// Lookahead: elements and new patterns are spawned once distanceTaken is within this distance
	/// of them. Init raises it to 170 in turret mode, and a value of 0 makes SetDistanceTaken do
	/// nothing.
	/// </summary>
	public float GenerateDistance = 100f; // generate pattern distance
	/// <summary>
	/// Objects whose zPos lies more than this far behind distanceTaken are despawned by
	/// DeactivateObjects.
	/// </summary>
	public float RemoveDistance = 20f; // remove pattern distance
	
	public List<Pool> pools = new List<Pool>(); // roadobject pools
	/// <summary>
	/// Keyed by the type of each pool's first prefab. Dictionary.Add throws if two pools share a
	/// type, and lookups throw for a type with no pool.
	/// </summary>
	Dictionary<RoadObject.eRoadObjectType, Pool> r_pools = new Dictionary<RoadObject.eRoadObjectType, Pool>(); // dictionary with all pools
	
	/// <summary>
	/// Every object spawned by this generator and not yet despawned; Update drives it and the
	/// removal methods shrink it.
	/// </summary>
	List<RoadObject> active_roadobjects = new List<RoadObject>(); // roadobjects in game
	
	RoadObjectPattern[] patterns; // all possible patterns
	
	/// <summary>
	/// Last distance passed to SetDistanceTaken, or the vehicle z after OnRevive; powerup timing
	/// and zombie odds read it.
	/// </summary>
	float distanceTaken = 0;
	/// <summary>
	/// The instantiated clone currently being spawned from; its elements are consumed in order
	/// through patternId.
	/// </summary>
	RoadObjectPattern lastPattern;
	CatmullRomSpline spline; // curved_ground
	
	List<RoadObject.eRoadObjectType> lastPowerupsGenerated = new List<RoadObject.eRoadObjectType>();
	/// <summary>
	/// Distance at which the next powerup slot turns into a supply crate; canGeneratePowerup sets
	/// it to float.MaxValue after use, so one crate per run.
	/// </summary>
	float crateDistance = 0;

	const float eNextTutorialDist = 50f;

	public CatmullRomSpline GetSpline()
	{
		return this.spline;
	}
	

	
	/// <summary>
	/// Only the first matching road ID counts, because of the break after one Narrow prefab is
	/// merged.
	/// </summary>
	void LoadAlleyPatterns(int tier, Transform parent){
		foreach(Road.eID ID in GameLogic.Instance.gameMode.FixRoadList){
			if(ID == Road.eID.forest2 
				|| ID == Road.eID.forest2_Fog 
				|| ID == Road.eID.forest2_Night 
				|| ID == Road.eID.urban_alley_in 
				|| ID == Road.eID.urban_alley_loop  ){
				GameObject go = (GameObject)GameObject.Instantiate(Resources.LoadAll<GameObject>("Patterns/Tier_" + tier + "/Narrow")[0]);
				// The loop has no increment: moving child 0 to the new parent lowers childCount,
				// so the loop ends once the prefab instance is empty and can be destroyed.
				for(int i=0; i < go.transform.childCount; ){
					go.transform.GetChild(0).parent = parent;
				}
				GameObject.Destroy(go);
				break;
			}
		}
	}
	
	
	
	/// <summary>
	/// Powerup spacing: the first needs 1500 units after lastPowerupDistance, and each later gap is
	/// 500 longer (1500, 2000, 2500, ...).
	/// </summary>
	float nextPowerup = 1500f;
	float lastPowerupDistance = 0;
	
	/// <summary>
	/// Loads the mode's pattern root under patternsParent, then registers pools; Init later reads
	/// the root loaded here.
	/// </summary>
	public void InitPool(){
		GameMode mode = GameLogic.Instance.gameMode;
		string str = "";
		if(mode.LevelMode == eLevelMode.challenge){
			str = "Patterns/Challenge/" + mode.levelID + "/" + ((GMChallenge)mode).ActualLevel;
			ChallengePatternList = (Transform)GameObject.Instantiate(Resources.LoadAll<Transform>(str)[0]);
			ChallengePatternList.parent = patternsParent;
		}else if(mode.LevelMode == eLevelMode.endurance){
			EndurancePatternList = (Transform)GameObject.Instantiate(Resources.LoadAll<Transform>("Patterns/Endurance/" + mode.levelID)[0]);
			EndurancePatternList.parent = patternsParent;
		}else if(mode.LevelMode == eLevelMode.story){
			// TierMap lines read "start" or "start_end" and name a pattern folder. For example the
			// row "5_9" matches levelIDs 5 to 9 and loads "Patterns/Tier_N/5_9"; the first numeric
			// part goes through int.Parse, so every row needs one.
			string mapfile 	= "Patterns/Tier_" + ((int)mode.tier) + "/TierMap";
			TextAsset map 	= Resources.Load<TextAsset>(mapfile);
			string[] maprows = map.text.Split('\n');
			char[] splitChar = new char[] { '_' };
			for(int i=0; i < maprows.Length; i++){
				string row = maprows[i];
				string[] rowparts = row.Split(splitChar);
				int start = int.Parse(rowparts[0]);
				int end = start;
				if(rowparts.Length > 1){
					end = int.Parse(rowparts[1]);
				}
				// The last row is the fallback when no range covers levelID.
				if((mode.levelID >= start && mode.levelID <= end) || i == maprows.Length - 1){
					str = "Patterns/Tier_" + ((int)mode.tier) + "/" + row;
					break;
				}
			}
			
			// Strips every '\r' left by CRLF line endings, which would otherwise stay in the
			// folder name taken from the row.
			for(int i = str.IndexOf('\r'); i >= 0 && i < str.Length; i = str.IndexOf('\r')) 
			    str = str.Remove(i, 1);
			
						
			PatternList = (Transform)GameObject.Instantiate(Resources.LoadAll<Transform>(str)[0]);
			PatternList.parent = patternsParent;
			// Narrow patterns join the same root, so Init's GetComponentsInChildren sees them with
			// the tier's own patterns.
			LoadAlleyPatterns((int)mode.tier, PatternList);
		}
		// With road objects disabled the pattern root is still loaded, but no pools are
		// registered.
		if (DEBUG_Game.DisableRoadObjects)
			return;
		Instance = this;
		r_pools.Clear();
		
		// Clears prewarm on locked zombie pools before any pool's Init is called below.
		Optimalize();
		foreach (Pool pool in pools)
		{
			if (pool == null || pool.prefab == null || pool.prefab[0] == null)
				continue;
			
			Logger.Log("pool - " + ((RoadObject)pool.prefab[0]).type);
			// The pool is keyed by the type of its first prefab, and its Init gets this transform.
			r_pools.Add(((RoadObject)pool.prefab[0]).type, pool);
			
			pool.Init(transform);
		}

	}
	
	/// <summary>
	/// Turns off prewarm for the jumper, fat and striker pools while the player's mission level in
	/// that zombie's unlock tier is below its unlock level.
	/// </summary>
	void Optimalize(){
		foreach (Pool pool in pools)
		{
			if (pool == null || pool.prefab == null || pool.prefab[0] == null)
				continue;
			
			RoadObject ro = pool.prefab[0].gameObject.GetComponent<RoadObject>();
			if (ro.type == RoadObject.eRoadObjectType.zombie_jumper){
				if(User.ActualMissionLevel[GameDatas.JUMPER_ZOMBIE_1_UNLOCKLEVEL.tier] < GameDatas.JUMPER_ZOMBIE_1_UNLOCKLEVEL.levelID)
					pool.prewarm = false;
			}
			if (ro.type == RoadObject.eRoadObjectType.zombie_fat){
				if(User.ActualMissionLevel[GameDatas.FAT_ZOMBIE_1_UNLOCKLEVEL.tier] < GameDatas.FAT_ZOMBIE_1_UNLOCKLEVEL.levelID)
					pool.prewarm = false;
			}
			if (ro.type == RoadObject.eRoadObjectType.zombie_striker){
				if(User.ActualMissionLevel[GameDatas.STRIKER_ZOMBIE_1_UNLOCKLEVEL.tier] < GameDatas.STRIKER_ZOMBIE_1_UNLOCKLEVEL.levelID)
					pool.prewarm = false;
			}

		}
	}
	
	float zzz;
	float timeUpdateObjects = 0;
	/// <summary>
	/// Unspotted objects become spotted once the vehicle's z is within spotDistance of them, and
	/// UpdateObject runs from the next frame. Example: vehicle z 100, object z 130, spotDistance 40
	/// gives 30 &lt; 40, so the object is spotted.
	/// </summary>
	void Update () {
		if (DEBUG_Game.DisableRoadObjects)
			return;
	
		if (GameLogic.Instance != null && GameLogic.Instance.vehicle != null)
		{
			zzz = GameLogic.Instance.vehicle.transform.position.z;
			for (int i = 0; i < active_roadobjects.Count; i++)
			{
				RoadObject ro = active_roadobjects[i];
				if (ro.isSpotted){
					ro.UpdateObject();
				} else if (Mathf.Abs(zzz - ro.transform.position.z) < ro.spotDistance) {
					ro.OnSpotted();
				}
			}
		}
	}

	/// <summary>
	/// Returns the live dictionary, so callers see later pool registrations.
	/// </summary>
	public Dictionary<RoadObject.eRoadObjectType, Pool> GetPool()
	{
		return this.r_pools;
	}

	// ########################## ZOMBIE AROUND CAR
	public void GenerateZombiesAroundCar()
	{
		// Angles 0, 40, ..., 320 give nine zombies evenly spaced around the car.
		for (int i = 0; i < 360; i += 40)
		{
			StartCoroutine(SpawnZombie(i));
		}

	}

	private IEnumerator SpawnZombie(int i){
		yield return new WaitForSeconds(Random.Range(0f, 2f));
		// Places the zombie on a radius-13 circle around the vehicle's x and z at y 0; for example
		// i = 90 gives an offset of (13, 0, 0). The cast expects the zombie_normal pool to hold
		// RoadObject_ZombieNormal.
		RoadObject ro = SpawnRoadObject(RoadObject.eRoadObjectType.zombie_normal, new Vector3(Mathf.Sin (Mathf.Deg2Rad * i) * 13, 0, Mathf.Cos(Mathf.Deg2Rad * i) * 13) + new Vector3(GameLogic.Instance.vehicle.transform.position.x, 0, GameLogic.Instance.vehicle.transform.position.z), Quaternion.identity, false);
		if (ro != null)
		{
			((RoadObject_ZombieNormal)ro).StartAttack();
		}
	}

		
	/// <summary>
	/// Resets the pattern state for a new run; it relies on the pattern root that InitPool loaded
	/// for the same mode.
	/// </summary>
	public void Init()
	{
		if (DEBUG_Game.DisableRoadObjects)
			return;
		
		// remove spawned pattern
		if (lastPattern != null)
		{
			lastPattern.CleanUp();
			lastPattern = null;
		}

		// loads pattern from game mode pattern LIST!!
		RoadObjectPattern[] tmpPatterns = null;
		List<RoadObjectPattern> tmpPatternList = new List<RoadObjectPattern>();
		GameMode mode = GameLogic.Instance.gameMode;
		if(mode.LevelMode == eLevelMode.challenge)
		{
			ChallengePatternList.gameObject.SetActive(true);
			tmpPatterns = ChallengePatternList.GetComponentsInChildren<RoadObjectPattern>();			
		}else if(mode.LevelMode == eLevelMode.endurance)
		{
			EndurancePatternList.gameObject.SetActive(true);
			tmpPatterns = EndurancePatternList.GetComponentsInChildren<RoadObjectPattern>();
		}else
		{
			PatternList.gameObject.SetActive(true);
			tmpPatterns = PatternList.GetComponentsInChildren<RoadObjectPattern>();
		}		
		// actualize pattern list: same level, pattern type, challenge level
		if(tmpPatterns != null)
		{
			for(int i = 0; i < tmpPatterns.Length; i++)
			{
				// A GameModeLevelID of -1 marks a pattern usable on any level; challenge patterns
				// must also match the current ActualLevel.
				if(tmpPatterns[i].GameModeLevelID == mode.levelID || tmpPatterns[i].GameModeLevelID == -1)
				{						
					if(mode.LevelMode == eLevelMode.challenge)
					{
						if(tmpPatterns[i].ChallengeLevel == ((GMChallenge)mode).ActualLevel)
						{
							tmpPatternList.Add(tmpPatterns[i]);
						}
					}
					else
					{
						tmpPatternList.Add(tmpPatterns[i]);
					}
				}
			}
		}
		patterns = tmpPatternList.ToArray();	
		// call reset to all available pattern before start the game
		for (int i = 0; i < patterns.Length; i++)
			patterns[i].Reset();

		// The first pattern is a General pattern valid at distance 0, and its clone is placed at
		// the origin.
		lastPattern = (RoadObjectPattern)Instantiate(GeneratePattern(0));
		lastPattern.transform.parent = this.transform;
		lastPattern.transform.position = new Vector3(0, 0, 0);
		actualPatternLen = lastPattern.transform.position.z + lastPattern.GetLength();
		
		if(GameLogic.Instance.gameMode.IsTurretMode)
			GenerateDistance = 170f;
		
		// Spawns the first pattern's elements within GenerateDistance; DeactivateObjects is
		// skipped unless the game state is inprogress.
		SetDistanceTaken(0);
		if (lastPattern.spline != null)
		{
			// Only the first pattern's spline is taken here; SetDistanceTaken does not change it.
			this.spline = lastPattern.spline;
		}
		// The crate lands at 50-80% of CrateGenerateMaxDistance but no sooner than 700. Example: a
		// max of 2000 gives 1000-1600, while a max of 1000 gives 500-800, which is raised to 700
		// when below it.
		crateDistance = UnityEngine.Random.Range(User.CrateGenerateMaxDistance * 0.5f, User.CrateGenerateMaxDistance * 0.8f);
		crateDistance = Mathf.Max(crateDistance, 700f);
	}
		
	/// <summary>
	/// Index of the next unprocessed element in lastPattern; GenerateObjects resumes from here, so
	/// each element of a clone is considered once.
	/// </summary>
	int patternId = 0;
	/// <summary>
	/// Main per-distance driver: it despawns, spawns from the current pattern, then chains new
	/// patterns while the current one's end is within GenerateDistance.
	/// </summary>
	public void SetDistanceTaken(float d)
	{
		if(GenerateDistance == 0 )
			return;
		
		Road r = GameLogic.Instance.roadGenerator.GetActualRoad();
		Vector2 rw2 = r.GetRoadWidth(GameLogic.Instance.vehicle.transform.position.z);
						
		
		distanceTaken = d;
		if (GameLogic.Instance.State == GameLogic.eState.inprogress)
		{
			DeactivateObjects();
		}
		
		GenerateObjects();
		if (lastPattern != null && distanceTaken > actualPatternLen)
		{
			actualPatternLen = lastPattern.transform.position.z + lastPattern.GetLength();
		}		
		if(lastPattern != null)
		{
			int generatedCount = 0;
			// Example: a pattern at z 0 with length 300 and GenerateDistance 100 chains a new
			// pattern at z 300 once distanceTaken passes 200; short patterns can chain several
			// times in one call.
			while(distanceTaken > (lastPattern.transform.position.z + lastPattern.GetLength() - GenerateDistance))
			{
				float zz = lastPattern.transform.position.z + lastPattern.GetLength();
				
				if (generatedCount == 0 && lastPattern != null)
				{
					if(distanceTaken > lastPattern.transform.position.z + lastPattern.GetLength())
					{
						actualPatternLen = lastPattern.transform.position.z + lastPattern.GetLength();
					}
				}
				
				// The old clone is cleaned up and destroyed before its replacement is created.
				lastPattern.CleanUp();
				if(lastPattern != null)
					GameObject.Destroy(lastPattern.gameObject);
				if(lastPattern != null)
					GameObject.Destroy(lastPattern.gameObject);
				// The new pattern's type comes from the road generator's pattern at the join point
				// zz.
				lastPattern = (RoadObjectPattern)Instantiate(GeneratePattern(zz, GameLogic.Instance.roadGenerator.GetPattern(zz)));
				lastPattern.transform.parent = this.transform;
				if (lastPattern != null)
				{
					
						
					lastPattern.transform.position = new Vector3(0, 0, zz);
					
					//Generate objects
					patternId = 0;
					// The cursor is reset so the new clone's in-range elements spawn at once.
					GenerateObjects();
				}
				generatedCount++;
			}
		}
		DeadBodyPool.Instance.UpdatePool(d);
	}
	
	/// <summary>
	/// asShoot is forced false, so callers' values are ignored. With isConstant, every object in
	/// range gets the full intensity along the normalized direction; otherwise power falls off with
	/// squared distance.
	/// </summary>
	public void ExplodeObjectsInRadius(Vector3 center, float radius, float intensity, bool isConstant = false, bool asShoot = false)
	{
		asShoot = false;
		
		float rsq = radius * radius;
		float rr;
		Vector3 dir;
		foreach (RoadObject ro in active_roadobjects)
		{
			if (ro.isActive)
			{
				dir = ro.transform.position - center;
				rr = dir.sqrMagnitude;
				dir.Normalize();
				if (rr < rsq)
				{
					if (isConstant)
					{
						
						ro.OnExploded(dir, intensity, asShoot);
						
					} else {
						
						// Limits the forward part of the push to the size of the sideways part;
						// for example, (0.6, 0, 0.8) becomes (0.6, 0, 0.6). The vector is not
						// normalized again.
						if (Mathf.Abs(dir.z) > Mathf.Abs(dir.x))
								dir.z = Mathf.Sign(dir.z) * Mathf.Abs(dir.x);
						
						dir.y = 0.1f;
					
						float powmod;
						// Types 0-100 fall off linearly; for other types the ratio is clamped to
						// at least 0.5, which caps them at half the intensity. Example: radius 10
						// and rr 25 give 0.75 of the intensity for a zombie and 0.5 for anything
						// else.
						if ((int)ro.type >= 0 && (int)ro.type <= 100){
							powmod = (1f - Mathf.Clamp (rr / rsq, 0f, 1f)) * intensity;   
						} else {
							powmod = (1f - Mathf.Clamp (rr / rsq, 0.5f, 1f)) * intensity; 	
						}
						ro.OnExploded(dir, powmod , asShoot);
						
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Matches types 1-99 only (exclusive bounds), a narrower range than the 0-100 used in
	/// ExplodeObjectsInRadius.
	/// </summary>
	public List<RoadObject> GetActiveZombies()
	{
		List<RoadObject> ret = new List<RoadObject>();
		for(int i = 0; i < active_roadobjects.Count; i++)
		{
			if((int)active_roadobjects[i].type > 0 && (int)active_roadobjects[i].type < 100){
				ret.Add(active_roadobjects[i]);
			}
		}
	
		return ret;
	}
	
	/// <summary>
	/// Matches types 202-299.
	/// </summary>
	public List<RoadObject> GetActiveExplosives()
	{
		List<RoadObject> ret = new List<RoadObject>();
		for(int i = 0; i < active_roadobjects.Count; i++)
		{
			if((int)active_roadobjects[i].type > 201 && (int)active_roadobjects[i].type < 300){
				ret.Add(active_roadobjects[i]);
			}
		}
	
		return ret;
	}
	
	
	/// <summary>
	/// Returns the live list, not a copy.
	/// </summary>
	public List<RoadObject> GetActiveRoadObjects()
	{
		return active_roadobjects;
	}
	
	/// <summary>
	/// Collects every RoadObject in every registered pool, spawned or idle.
	/// </summary>
	public List<RoadObject> GetAllRoadObjects()
	{
		List<RoadObject> ret = new List<RoadObject>();
		foreach(Pool p in r_pools.Values)
		{
			foreach(PoolObject po in p.actived_objects)
			{
				if(po is RoadObject)
					ret.Add((RoadObject)po);
			}
			foreach(PoolObject po in p.deactived_objects)
			{
				if(po is RoadObject)
					ret.Add((RoadObject)po);
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Throws if no pool is registered for roType.
	/// </summary>
	public List<RoadObject> GetAllRoadObjects(RoadObject.eRoadObjectType roType)
	{
		List<RoadObject> ret = new List<RoadObject>();
		foreach(PoolObject po in r_pools[roType].actived_objects)
		{
			if(po is RoadObject)
				ret.Add((RoadObject)po);
		}
		foreach(PoolObject po in r_pools[roType].deactived_objects)
		{
			if(po is RoadObject)
				ret.Add((RoadObject)po);
		}
		return ret;
	}
	

	/// <summary>
	/// Filters the templates by pattern type, then by distance window. Level fixes override the
	/// distance filter: a fix whose levelID equals LastSelectedLevelId and whose fixedID equals
	/// this call's count wins, so fixedID 3 forces the third pattern of the run. Returns null when
	/// nothing matches.
	/// </summary>
	RoadObjectPattern GeneratePattern(float dist, RoadObjectPattern.ePattern patternType = RoadObjectPattern.ePattern.General)
	{
		patternCount ++;
		
		
		List<RoadObjectPattern> p = new List<RoadObjectPattern>();
		foreach (RoadObjectPattern pp in patterns)
		{
			if (pp.patternType == patternType)
				p.Add(pp);
		}
		
		List<RoadObjectPattern> pats = new List<RoadObjectPattern>();
		foreach (RoadObjectPattern pp in p)
		{
			if (pp.minDistance <= dist && pp.maxDistance >= dist)
				pats.Add(pp);
		}
		
		List<RoadObjectPattern> pats1 = new List<RoadObjectPattern>();
		foreach (RoadObjectPattern pp in p)
		{
			foreach(LevelFix fixx in pp.levelFixes)
			{
				if (fixx.levelID == User.LastSelectedLevelId && patternCount == fixx.fixedID)
					pats1.Add(pp);
			}
		}
		
		if (pats1.Count > 0)
			pats = pats1;
		
		if (pats.Count == 0)
		{
			Logger.LogError("Pattern not found! + " + p + " " + CGame.ActualLevelId);
			return null;
		}
		
		return pats[Random.Range(0, pats.Count)];
	}
	
	
	RoadObject.eRoadObjectType lastPowerUp = RoadObject.eRoadObjectType.Unknown;
	/// <summary>
	/// The argument is not used. The crate comes first once its distance is reached, and then
	/// powerups are spaced by nextPowerup.
	/// </summary>
	RoadObject.eRoadObjectType canGeneratePowerup(RoadObject.eRoadObjectType type)
	{
		if(distanceTaken >= crateDistance )
		{
			crateDistance = float.MaxValue;
			return RoadObject.eRoadObjectType.supply_crate;
		}
			
		RoadObject.eRoadObjectType ret = RoadObject.eRoadObjectType.Unknown;	
		if (distanceTaken - lastPowerupDistance < nextPowerup)
			return ret;
		
		lastPowerupDistance = distanceTaken;
		nextPowerup += 500f;
		
		// The first pick draws two independent values, giving fuel 40%, nitro 0.6 × 0.8 = 48% and
		// repair kit 12%. After fuel it is nitro 70% / repair 30%, after nitro it is fuel 70% /
		// repair 30%, and otherwise nitro and fuel are 50/50.
		if (lastPowerUp == RoadObject.eRoadObjectType.Unknown)
		{
			if (Random.value <= 0.4)
			{
				ret = RoadObject.eRoadObjectType.powerup_fuel;
			} else if (Random.value <= 0.8)
			{
				ret = RoadObject.eRoadObjectType.powerup_nitro;
			} else {
				ret = RoadObject.eRoadObjectType.powerup_repairkit;
			}
		} else if (lastPowerUp == RoadObject.eRoadObjectType.powerup_fuel)
		{
			ret = (Random.value > 0.3) ? RoadObject.eRoadObjectType.powerup_nitro : RoadObject.eRoadObjectType.powerup_repairkit;
		} else if (lastPowerUp == RoadObject.eRoadObjectType.powerup_nitro)
		{
			ret = (Random.value > 0.3) ? RoadObject.eRoadObjectType.powerup_fuel : RoadObject.eRoadObjectType.powerup_repairkit;
		} else {
			ret = (Random.value > 0.5) ? RoadObject.eRoadObjectType.powerup_nitro : RoadObject.eRoadObjectType.powerup_fuel;
		}
		
		// While beast mode is still locked, nitro is swapped for fuel or repair kit at 50/50.
		if (ret == RoadObject.eRoadObjectType.powerup_nitro && User.ActualMissionLevel[GameDatas.BEASTMODE_UNLOCKLEVEL.tier] < GameDatas.BEASTMODE_UNLOCKLEVEL.levelID){
			ret = (Random.value > 0.5) ? RoadObject.eRoadObjectType.powerup_fuel : RoadObject.eRoadObjectType.powerup_repairkit;
		}
		
		lastPowerUp = ret;
		
		return ret;
	}
	
	
	/// <summary>
	/// Counts GeneratePattern calls for level fixes; OnRestartGame resets it.
	/// </summary>
	int patternCount = 0;
	float actualPatternLen = 0;
	/// <summary>
	/// Stops at the first element beyond the lookahead, so elements must be ordered by increasing z
	/// for later ones to spawn in time.
	/// </summary>
	void GenerateObjects()
	{
		if (DEBUG_Game.DisableRoadObjects)
			return;

		float prob = 0;
		for (; patternId < lastPattern.elements.Length; patternId++)
		{
			RoadObjectPatternElement el = lastPattern.elements[patternId];
			if (el != null)
			{
				prob = el.probability;
				
				if (distanceTaken > el.transform.position.z - GenerateDistance)
				{
					// A continue still advances patternId, so an element in a no-object area is
					// dropped for good.
					if (GameLogic.Instance.roadGenerator.IsInNoObjectArea(el.transform.position,el.type))
							continue;	
					
					// Ungrouped elements roll their probability as a percent, and grouped ones
					// defer to the pattern's group rule.
					if ((el.group == -1 && Random.value * 100 <= prob) ||
						(el.group >= 0 && lastPattern.CanSpawnGroupID(el.group)))
					{
						// In story mode every powerup and crate slot goes through
						// canGeneratePowerup, while other modes only remap powerup_in_pattern.
						if (GameLogic.Instance.gameMode.LevelMode == eLevelMode.story)
						{
							if (el.type == RoadObject.eRoadObjectType.powerup_in_pattern
								|| el.type == RoadObject.eRoadObjectType.powerup_fuel 
								|| el.type == RoadObject.eRoadObjectType.powerup_nitro
								|| el.type == RoadObject.eRoadObjectType.powerup_repairkit
								|| el.type == RoadObject.eRoadObjectType.powerup_ammo
								|| el.type == RoadObject.eRoadObjectType.supply_crate){
								el.type = canGeneratePowerup(el.type);
								
							}
						} else {
							if (el.type == RoadObject.eRoadObjectType.powerup_in_pattern)
							{
								el.type = canGeneratePowerup(el.type);
								
							}
						}
						// Unknown means the slot yielded nothing.
						if (el.type != RoadObject.eRoadObjectType.Unknown)
						{
							// While GeneratedObject Pattern Is not the Same as the pattern we are currently in set this pattern back!
							RoadObjectPattern.ePattern currentW_Pattern = GameLogic.Instance.roadGenerator.GetPattern(el.transform.position.z);

							// When the road's pattern at this element differs from the clone's
							// type, the clone's tmpLength is cut at this element and the loop
							// breaks without advancing patternId, so the element is checked again
							// on the next call.
							if(currentW_Pattern != lastPattern.patternType){
								lastPattern.tmpLength = el.transform.position.z -lastPattern.transform.position.z;
								break;
							}

								RoadObject ro = SpawnRoadObject(el.type, el.transform.position, el.transform.rotation, el.isFixedRotation, el.loadTargetMarker);	
							
							if(ro != null)
							{
								CreateMarkers(ro);
							}
							// Spawner elements hand their spawnables to the spawned object.
							if (el is RoadObjectPatternElement_Spawner && ro != null) {
								RoadObjectPatternElement_Spawner el_rs = (RoadObjectPatternElement_Spawner) el;
								RoadObject_Spawner ro_rs = (RoadObject_Spawner)ro;
								ro_rs.spawnables = el_rs.spawnables;

							}
							if (ro == null)
								continue;
						}
					}
				} else {
					break;
				}
			}
		}
	}
	
	
	/// <summary>
	/// z of the last marked object, shared by all mission kinds; marks need a gap of more than 250
	/// for zombies and more than 400 for barrels and barriers.
	/// </summary>
	float lastMarkedPos = 300f;
	/// <summary>
	/// Mission checks look 220 units behind the object's z. Because each branch updates
	/// lastMarkedPos, a zombie matched by both zombie missions is marked only once.
	/// </summary>
	void CreateMarkers(RoadObject ro){
		if(ro.useZombieMarker == 1){
			if(MissionSystem.HasMissionType(ro.markedMission, (ro.transform.position.z - 220), (ro.transform.position.z - 220))){
				ro.useZombieMarker = 1; // Highlights the Eliminate Player Marker
				ro.CreateZombieMarker();
			}
		}
		if(MissionSystem.HasMissionType(Mission.eType.KillSomeMarkedZombies, ro.transform.position.z - 220,-1)){
			if(ro.type == RoadObject.eRoadObjectType.zombie_fat 
					|| ro.type == RoadObject.eRoadObjectType.zombie_jumper
					|| ro.type == RoadObject.eRoadObjectType.zombie_normal
					|| ro.type == RoadObject.eRoadObjectType.zombie_striker){
						if(ro.transform.position.z - lastMarkedPos > 250) {
							ro.useZombieMarker = 2; // klasszikus, nem kiemeled
							ro.CreateZombieMarker();
							lastMarkedPos = ro.transform.position.z;
						}
			}
		}
		if(MissionSystem.HasMissionType(Mission.eType.KillMarkedZombies, ro.transform.position.z - 220,-1)){
			if(ro.type == RoadObject.eRoadObjectType.zombie_fat 
					|| ro.type == RoadObject.eRoadObjectType.zombie_jumper
					|| ro.type == RoadObject.eRoadObjectType.zombie_normal
					|| ro.type == RoadObject.eRoadObjectType.zombie_striker){
						if(ro.transform.position.z - lastMarkedPos > 250) {
							ro.useZombieMarker = 2; // klasszikus, nem kiemeled
							ro.CreateZombieMarker();
							lastMarkedPos = ro.transform.position.z;
						}
			}
		}
		if(MissionSystem.HasMissionType(Mission.eType.DestroyMarkedBarrels, ro.transform.position.z - 220,-1)){
			if(ro.type == RoadObject.eRoadObjectType.barrel){
				if(ro.transform.position.z - lastMarkedPos > 400) {
					ro.useZombieMarker = 2; // klasszikus, nem kiemeled
					ro.CreateZombieMarker();
					lastMarkedPos = ro.transform.position.z;
					return;
				}
			}
		}
		if(MissionSystem.HasMissionType(Mission.eType.DestroySomeMarkedBarrels, ro.transform.position.z - 220,-1)){
			if(ro.type == RoadObject.eRoadObjectType.barrel){
				if(ro.transform.position.z - lastMarkedPos > 400) {
					ro.useZombieMarker = 2; // klasszikus, nem kiemeled
					ro.CreateZombieMarker();
					lastMarkedPos = ro.transform.position.z;
					return;
				}
			}
		}
		if(MissionSystem.HasMissionType(Mission.eType.DestroyMarkedBarriers, ro.transform.position.z - 220,-1)){
			if(ro.type == RoadObject.eRoadObjectType.roadblock_brick){
				if(ro.transform.position.z - lastMarkedPos > 400) {
					ro.useZombieMarker = 2; // klasszikus, nem kiemeled
					ro.CreateZombieMarker();
					lastMarkedPos = ro.transform.position.z;
					return;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Spawns from the type's pool, which throws if no pool exists; returns null when the pool
	/// yields nothing. The position is applied as localPosition under this transform, after
	/// Activate and registration.
	/// </summary>
	public RoadObject SpawnRoadObject(RoadObject.eRoadObjectType type, Vector3 position, Quaternion rotation, bool isFixedRotation, bool loadTargetMarker = false)
	{
		RoadObject ret = (RoadObject)r_pools[type].Spawn(position, rotation, false, false);
		if (ret == null)
		{
			return null;
		}

		ret.transform.parent = this.transform;
		ret.isFixedRotation = isFixedRotation;

		if (loadTargetMarker)
			ret.LoadTargetMarker (TurretArena.instance != null ? TurretArena.instance.GetTurretModeData().targetMarkerActivationDistance : 0);

		if (ret.isFixedRotation)
		{
			ret.transform.localRotation = rotation;
		}
		
		ret.Activate();
		active_roadobjects.Add(ret);
		
		if (ret is RoadObject_Car)
		{
			RoadObject_Car car = ret as RoadObject_Car;
			if (car != null)
			{
				car.usedModel.shadow.Refresh();
			}
		}
		
		ret.transform.localPosition = position;
		
		return ret;
	}
	
	
	/// <summary>
	/// Level 0 gives normal zombies only. The jumper chance is 0 for fewer than 3 plays, 1% below
	/// 10 plays and 2% after that; it stays 0 until distance max(10 − PlayCount, 1) × 100 and then
	/// grows by distance/6000. Example: PlayCount 5 at distance 3000 gives 0.01 × 1.5 = 1.5%, or
	/// 3.75% when the mission level sits exactly at the jumper unlock level.
	/// </summary>
	RoadObject.eRoadObjectType ShouldGenerateZombie_NormalOrJumper(){
		
		if(CGame.ActualLevelId == 0){
			return RoadObject.eRoadObjectType.zombie_normal;
		}
		
		float percent = 0f;
		if(User.PlayCount < 3){
			percent = 0f;
		} else if(User.PlayCount < 10){
			percent = 0.01f;
		} else {
			percent = 0.02f;
		}
		if(distanceTaken  < Mathf.Max((10 - User.PlayCount), 1f) * 100f){
			percent = 0f;
		}
		percent = percent * (1f + distanceTaken / 6000f);
		
		if(User.ActualMissionLevel[GameDatas.JUMPER_ZOMBIE_1_UNLOCKLEVEL.tier] == GameDatas.JUMPER_ZOMBIE_1_UNLOCKLEVEL.levelID){
			percent = percent * ( 2.5f);
		}
		
		if( UnityEngine.Random.value < percent ){
			return GetRandomJumperZombie();
		}else{
			return RoadObject.eRoadObjectType.zombie_normal;
		}
	}
	
	/// <summary>
	/// The list holds at most one entry, so this yields a fat zombie once it is unlocked and a
	/// normal one before that.
	/// </summary>
	RoadObject.eRoadObjectType GetRandomFatZombie(){
		
		List<RoadObject.eRoadObjectType> available = new List<RoadObject.eRoadObjectType>();
		if(User.IsTierAvalilable(GameDatas.FAT_ZOMBIE_1_UNLOCKLEVEL.tier) 
			&& User.ActualMissionLevel[GameDatas.FAT_ZOMBIE_1_UNLOCKLEVEL.tier] >= GameDatas.FAT_ZOMBIE_1_UNLOCKLEVEL.levelID){
			available.Add(RoadObject.eRoadObjectType.zombie_fat);
		}
		if(available.Count > 0){
			return available[UnityEngine.Random.Range(0, available.Count)];
		}else{
			return RoadObject.eRoadObjectType.zombie_normal;
		}
	}
	
	/// <summary>
	/// Same rule as GetRandomFatZombie, using the jumper unlock.
	/// </summary>
	RoadObject.eRoadObjectType GetRandomJumperZombie(){
		
		List<RoadObject.eRoadObjectType> available = new List<RoadObject.eRoadObjectType>();
		if(User.IsTierAvalilable(GameDatas.JUMPER_ZOMBIE_1_UNLOCKLEVEL.tier) 
			&& User.ActualMissionLevel[GameDatas.JUMPER_ZOMBIE_1_UNLOCKLEVEL.tier] >= GameDatas.JUMPER_ZOMBIE_1_UNLOCKLEVEL.levelID){
			available.Add(RoadObject.eRoadObjectType.zombie_jumper);
		}
		if(available.Count > 0){
			return available[UnityEngine.Random.Range(0, available.Count)];
		}else{
			return RoadObject.eRoadObjectType.zombie_normal;
		}
	}
	
	/// <summary>
	/// Same rule, using the striker unlock.
	/// </summary>
	RoadObject.eRoadObjectType GetRandomStrikerZombie(){
		
		List<RoadObject.eRoadObjectType> available = new List<RoadObject.eRoadObjectType>();
		if(User.IsTierAvalilable(GameDatas.STRIKER_ZOMBIE_1_UNLOCKLEVEL.tier) 
			&& User.ActualMissionLevel[GameDatas.STRIKER_ZOMBIE_1_UNLOCKLEVEL.tier] >= GameDatas.STRIKER_ZOMBIE_1_UNLOCKLEVEL.levelID){
			available.Add(RoadObject.eRoadObjectType.zombie_striker);
		}
		if(available.Count > 0){
			return available[UnityEngine.Random.Range(0, available.Count)];
		}else{
			return RoadObject.eRoadObjectType.zombie_normal;
		}
	}
	
	/// <summary>
	/// Spawns every element of p with no probability, distance, powerup or marker checks, using the
	/// element transform's position and rotation, and leaves patternId alone.
	/// </summary>
	public void GenerateObjects(RoadObjectPattern p)
	{
		for (int i = 0; i < p.elements.Length; i++)
		{
			RoadObjectPatternElement el = p.elements[i];
			
			RoadObject ro = (RoadObject)r_pools[el.type].Spawn(el.transform.position, el.transform.rotation, false, false);
			if (ro == null)
			{
				continue;
			}
			
			ro.transform.parent = this.transform;
			ro.isFixedRotation = el.isFixedRotation;
			ro.Activate();
			active_roadobjects.Add(ro);
			
			if (ro is RoadObject_ZombieNormal)
			{
				((RoadObject_ZombieNormal)ro).TurnAnimMode();
			}
		}
	}
	
	void DeactivateObjects()
	{
		DeactivateObjects(RemoveDistance);
	}
	
	/// <summary>
	/// Walks backwards so removals do not skip entries. Example: RemoveDistance 20, distanceTaken
	/// 150 and zPos 125 give 150 &gt; 145, so the object is despawned. With rmDist ≤ 0, types 0-100
	/// are kept.
	/// </summary>
	void DeactivateObjects(float rmDist)
	{
		
		for (int i = active_roadobjects.Count - 1; i >= 0; --i)
		{
			RoadObject ro = active_roadobjects[i];
			if (distanceTaken > ro.zPos + rmDist)
			{
				if (rmDist > 0 || (int)ro.type < 0 || (int)ro.type > 100)
				{
					active_roadobjects.Remove(ro);
					r_pools[ro.type].DeSpawn(ro);
				}
			}
		}
	}
	
	/// <summary>
	/// Used in OnRevive: objects with zPos below the vehicle z plus 150 are cleared, so at z 1000
	/// everything before 1150 qualifies.
	/// </summary>
	const float eReviveRemoveDist = -150.0f;
	
	
	/// <summary>
	/// Polls every 0.2 s until the car has nearly stopped, then rings it with zombies.
	/// </summary>
	private IEnumerator DelayZombies()
	{
		while (GameLogic.Instance.vehicle.vehiclePhysics.currentSpeed > 0.2f)
		{
			yield return new WaitForSeconds(.2f);
		}
		
		GenerateZombiesAroundCar();
	}

	/// <summary>
	/// Zombies surround the car only when it runs out of fuel outside turret mode, in story mode.
	/// </summary>
	public void OnDie()
	{
		if (!GameLogic.Instance.gameMode.IsTurretMode)
		{
			if (GameLogic.Instance.vehicle.vehiclePhysics.isOutOfFuel)
			{
				if (GameLogic.Instance == null || GameLogic.Instance.gameMode == null || GameLogic.Instance.gameMode.LevelMode == eLevelMode.story)
				{
					StartCoroutine(DelayZombies());
				}
			}
		}
	}
	
	public void OnDestroyScene()
	{
		for (int i = active_roadobjects.Count - 1; i >= 0; --i)
		{
			RoadObject ro = active_roadobjects[i];
			r_pools[ro.type].DeSpawn(ro);
		}
		active_roadobjects.Clear();
	}
	
	/// <summary>
	/// Also rewinds the pattern cursor, the marker spacing, the powerup spacing and the pattern
	/// count; lastPowerUp is kept, while crateDistance is set again by Init.
	/// </summary>
	public void OnRestartGame()
	{
		for (int i = active_roadobjects.Count - 1; i >= 0; --i)
		{
			RoadObject ro = active_roadobjects[i];
			r_pools[ro.type].DeSpawn(ro);
		}
		active_roadobjects.Clear();
		patternId = 0;
		lastMarkedPos = 300f;
		
		lastPowerupDistance = 0;
		nextPowerup = 1500f;
		patternCount = 0;
	}
	
	public void OnRevive()
	{
		
		// Resets the distance to the vehicle's z before choosing what to clear.
		distanceTaken = GameLogic.Instance.vehicle.transform.position.z;
		for (int i = active_roadobjects.Count - 1; i >= 0; --i)
		{
			RoadObject ro = active_roadobjects[i];
			
			
			// Strikers leave the active list without a DeSpawn call, so Update no longer drives
			// them.
			if (ro.type == RoadObject.eRoadObjectType.zombie_striker)
			{
				active_roadobjects.RemoveAt(i);
			}
			
			else if (distanceTaken > ro.zPos + eReviveRemoveDist)
			{
				// Zombies (types 0-100), types 302-399 and ramps are kept; other objects in the
				// cleared range return to their pools.
				if ((int)ro.type < 0 || (int)ro.type > 100)
				{
					if ((int)ro.type <= 301 || (int)ro.type >= 400)
					{
						if (ro.type < RoadObject.eRoadObjectType.ramp || ro.type > RoadObject.eRoadObjectType.ramp)
						{
							active_roadobjects.RemoveAt(i);
							r_pools[ro.type].DeSpawn(ro);
						}
					}
				}
			}
		}
	}
}
