using System.Collections.Generic;
using UnityEngine;

public class QualitySetting_Material : QualitySetting
{
	[HideInInspector]
	public List<string> strLevelMax = new List<string>();

	[HideInInspector]
	public List<string> strLevelUltra = new List<string>();

	[HideInInspector]
	public List<string> strLevelHigh = new List<string>();

	[HideInInspector]
	public List<string> strLevelMedium = new List<string>();

	[HideInInspector]
	public List<string> strLevelLow = new List<string>();

	/// <summary>
	/// -10 matches no quality, so the first call always applies.
	/// </summary>
	private int lastQuality = -10;

	public override void SetQuality(eQuality quality)
	{
		// Skips reloading materials when the level has not changed.
		if (lastQuality == (int)quality)
		{
			return;
		}
		lastQuality = (int)quality;
		MeshRenderer component = GetComponent<MeshRenderer>();
		SkinnedMeshRenderer component2 = GetComponent<SkinnedMeshRenderer>();
		List<string> list = null;
		switch (quality)
		{
		case eQuality.low:
			list = strLevelLow;
			break;
		case eQuality.medium:
			list = strLevelMedium;
			break;
		case eQuality.high:
			list = strLevelHigh;
			break;
		case eQuality.ultra:
			list = strLevelUltra;
			break;
		case eQuality.max:
			list = strLevelMax;
			break;
		}
		// Each string is a Resources path. A missing material loads as null, and an empty list
		// leaves the renderers without materials.
		Material[] array = new Material[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			array[i] = Resources.Load<Material>(list[i]);
		}
		if (component != null)
		{
			component.sharedMaterials = array;
		}
		if (component2 != null)
		{
			component2.sharedMaterials = array;
		}
	}
}
