/*
 * A pooled road segment. On Awake it takes a sequence id, hides its small particles, sorts its
 * width triggers by z, and adds the detail prefabs for each quality tier up to the user's.
 * Activate and Deactivate turn triggers and particles on and off as the pool reuses the segment.
 * The remaining methods answer placement queries: material copies carrying road data, fog range,
 * no-object areas and the pattern at a given z.
 */
using System.Collections.Generic;
using UnityEngine;

public class Road : PoolObject
{
	public enum eType
	{
		urban,
		tunnel,
		desert,
		forest,
		MAX
	}

	public enum eAmbientSound
	{
		desert,
		city,
		forest,
		night,
		forest_fog,
		tunnel
	}

	public enum eID
	{
		none,
		urban1,
		urbanToTunnel,
		urban2,
		urban3,
		urban4,
		urban_alley_in,
		urban_alley_loop,
		urban1_Night,
		urban2_Night,
		urban3_Night,
		urban4_Night,
		urban1_Fog,
		urban2_Fog,
		urban3_Fog,
		urban4_Fog,
		tunnel1 = 101,
		tunnelToDesert,
		tunnelToUrban,
		tunnelToForest,
		tunnelToDesert_Night,
		tunnel1_night,
		desert1 = 201,
		desertToUrban,
		desertToTunnel,
		desert1_Night,
		desertToTunnel_Night,
		desertToUrban_Night,
		forest1 = 601,
		forest2,
		forest3,
		forestToTunnel,
		forest1_Fog,
		forest2_Fog,
		forest3_Fog,
		forestToTunnel_Fog,
		forest1_Night,
		forest2_Night,
		forest3_Night,
		forestToTunnel_Night
	}

	public RoadItem item;

	public eType type;

	public eID ID;

	public bool onlyOnePerGame;

	[System.NonSerialized]
	public int GenerateCountPerGame;

	public const float eDefaultRoadWidth = 9f;

	public float length;

	public eAmbientSound ambientType;

	public GameObject[] smallparticles;

	public TriggerObject[] triggerObjects;

	public RoadObjectPattern.ePattern patternType;

	public Texture2D LightMap;

	public List<eParticle> particles;

	private List<ZParticle> ambientParticles = new List<ZParticle>();

	public List<NoRoadObjectArea> noRO_Areas = new List<NoRoadObjectArea>();

	public List<RoadWidthTrigger> roadWidthTriggers = new List<RoadWidthTrigger>();

	public float chanceToGenerate = 100f;

	/// <summary>
	/// A static counter shared by all roads; each Awake takes the next value, starting from 0.
	/// </summary>
	private static int _ID = 0;

	[HideInInspector]
	public int _id = -1;

	public float roadLeft = -9f;

	public float roadRight = 9f;

	public Color fogColor = Color.white;

	public float fogMin = 150f;

	public float fogMax = 300f;

	/// <summary>
	/// Holds one material copy per source material name. It is cleared on Deactivate, so a reused
	/// segment gets fresh copies carrying its current z position.
	/// </summary>
	private Dictionary<string, Material> material_instances = new Dictionary<string, Material>();

	/// <summary>
	/// Copies are keyed by material name, so two materials that share a name get the same copy. A
	/// new copy receives this road's lightmap, length and z position as shader values.
	/// </summary>
	public Material GetMaterialInstance(Material material)
	{
		Material instance = null;
		if (!material_instances.ContainsKey(material.name))
		{
			instance = Object.Instantiate(material);
			instance.name = material.name;
			instance.SetTexture("_Lightmap", LightMap);
			instance.SetFloat("_RoadLength", length);
			instance.SetFloat("_RoadPos", base.transform.position.z);
			material_instances.Add(material.name, instance);
		}
		else
		{
			instance = material_instances[material.name];
		}
		return instance;
	}

	public float GetFogMax()
	{
		float result = fogMax;
		if (Camera.main != null)
		{
			// The fog end is capped at the main camera's far plane; for example, fogMax 300 with a
			// far plane of 230 gives 230.
			result = ((Camera.main.farClipPlane < fogMax) ? Camera.main.farClipPlane : fogMax);
		}
		return result;
	}

	public float GetFogMin()
	{
		float result = fogMin;
		float fogMax = GetFogMax();
		// When the capped end is at or below fogMin, the start becomes 100 before the end, but
		// never less than 50. For example, an end of 190 gives 90, and an end of 120 gives 50.
		if (fogMax <= fogMin)
		{
			result = Mathf.Max(50f, fogMax - 100f);
		}
		return result;
	}

	private void Awake()
	{
		_id = _ID++;
		foreach (GameObject gameObject in smallparticles)
		{
			gameObject.SetActive(false);
		}
		roadWidthTriggers.Sort((RoadWidthTrigger a1, RoadWidthTrigger a2) => a1.transform.position.z.CompareTo(a2.transform.position.z));
		// Drops the last 7 characters of the object name to form the base of the detail prefab
		// paths, so the name must have at least 7 characters.
		string roadName = base.gameObject.name.Substring(0, base.gameObject.name.Length - 7);
		GameObject lowPrefab = Resources.Load<GameObject>("Details/" + roadName + "_detail_low");
		if (lowPrefab != null)
		{
			GameObject lowDetail = Object.Instantiate(lowPrefab);
			lowDetail.transform.parent = base.transform;
			lowDetail.transform.localPosition = Vector3.zero;
			lowDetail.transform.localRotation = Quaternion.identity;
		}
		// Detail tiers stack: at high, the low, medium and high prefabs are all added, each under
		// this transform at zero local offset.
		if (User.Quality >= eQuality.medium)
		{
			GameObject mediumPrefab = Resources.Load<GameObject>("Details/" + roadName + "_detail_medium");
			if (mediumPrefab != null)
			{
				GameObject mediumDetail = Object.Instantiate(mediumPrefab);
				mediumDetail.transform.parent = base.transform;
				mediumDetail.transform.localPosition = Vector3.zero;
				mediumDetail.transform.localRotation = Quaternion.identity;
			}
		}
		if (User.Quality >= eQuality.high)
		{
			GameObject highPrefab = Resources.Load<GameObject>("Details/" + roadName + "_detail_high");
			if (highPrefab != null)
			{
				GameObject highDetail = Object.Instantiate(highPrefab);
				highDetail.transform.parent = base.transform;
				highDetail.transform.localPosition = Vector3.zero;
				highDetail.transform.localRotation = Quaternion.identity;
			}
		}
		// Below ultra the method returns here, so the ultra prefab is loaded only at ultra or
		// above.
		if (User.Quality < eQuality.ultra)
		{
			return;
		}
		GameObject ultraPrefab = Resources.Load<GameObject>("Details/" + roadName + "_detail_ultra");
		if (ultraPrefab != null)
		{
			GameObject ultraDetail = Object.Instantiate(ultraPrefab);
			ultraDetail.transform.parent = base.transform;
			ultraDetail.transform.localPosition = Vector3.zero;
			ultraDetail.transform.localRotation = Quaternion.identity;
		}
	}

	public override void Activate()
	{
		isActive = true;
		foreach (TriggerObject triggerObject in triggerObjects)
		{
			triggerObject.Init();
		}
		foreach (GameObject gameObject in smallparticles)
		{
			gameObject.SetActive(true);
		}
	}

	public void DisableTriggers()
	{
	}

	public override void Deactivate()
	{
		material_instances.Clear();
		isActive = false;
		foreach (TriggerObject triggerObject in triggerObjects)
		{
			// Only triggers that have already played are hidden; the others stay as they are until
			// Activate calls Init again.
			if (triggerObject.played)
			{
				triggerObject.gameObject.SetActive(false);
			}
		}
		for (int j = 0; j < ambientParticles.Count; j++)
		{
			if (ambientParticles[j] != null)
			{
				ambientParticles[j].Deactivate();
			}
		}
		ambientParticles.Clear();
		foreach (GameObject gameObject in smallparticles)
		{
			gameObject.SetActive(false);
		}
	}

	public void ResetParams()
	{
		GenerateCountPerGame = 0;
	}

	public Vector2 GetRoadWidth(float zFrom)
	{
		return new Vector2(roadLeft, roadRight);
	}

	public bool IsInNoObjectArea(Vector3 pos, RoadObject.eRoadObjectType type)
	{
		bool result = false;
		foreach (NoRoadObjectArea item in noRO_Areas)
		{
			// An area with an empty type list blocks every type. The bounds test is strict, so
			// with Width 100 a point exactly 50 from the centre in x is outside.
			if ((item.roadObjectType.Count == 0 || item.roadObjectType.Contains(type)) && Mathf.Abs(pos.x - item.transform.position.x) < item.Width / 2f && Mathf.Abs(pos.z - item.transform.position.z) < item.Height / 2f)
			{
				result = true;
				break;
			}
		}
		return result;
	}

	public RoadObjectPattern.ePattern GetPatternType(float posZ)
	{
		RoadObjectPattern.ePattern result = patternType;
		foreach (RoadWidthTrigger roadWidthTrigger in roadWidthTriggers)
		{
			// Triggers are sorted by z in Awake, so the last one passed wins. For example, with
			// triggers at 10 and 40, posZ 25 takes the first trigger's modifier, while posZ 10
			// keeps patternType.
			if (posZ > roadWidthTrigger.transform.position.z)
			{
				result = roadWidthTrigger.patternModifier;
			}
		}
		return result;
	}
}
