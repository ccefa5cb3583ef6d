/*
 * Replaces the shared materials on this object's mesh renderer or skinned mesh renderer with a
 * per-quality list of materials loaded from Resources by path. The whole array is replaced, so
 * each list must hold every material slot in order.
 */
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
	/// Starts at a value no quality maps to, so the first call always applies; later calls with the
	/// same quality return early.
	/// </summary>
	private int lastQuality = -10;

	public override void SetQuality(eQuality quality)
	{
		if (lastQuality == (int)quality)
		{
			return;
		}
		lastQuality = (int)quality;
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		SkinnedMeshRenderer skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		List<string> materialPaths = null;
		switch (quality)
		{
		case eQuality.low:
			materialPaths = strLevelLow;
			break;
		case eQuality.medium:
			materialPaths = strLevelMedium;
			break;
		case eQuality.high:
			materialPaths = strLevelHigh;
			break;
		case eQuality.ultra:
			materialPaths = strLevelUltra;
			break;
		case eQuality.max:
			materialPaths = strLevelMax;
			break;
		}
		Material[] materials = new Material[materialPaths.Count];
		for (int i = 0; i < materialPaths.Count; i++)
		{
			// A path that fails to load leaves a null slot in the array.
			materials[i] = Resources.Load<Material>(materialPaths[i]);
		}
		if (meshRenderer != null)
		{
			meshRenderer.sharedMaterials = materials;
		}
		if (skinnedMeshRenderer != null)
		{
			skinnedMeshRenderer.sharedMaterials = materials;
		}
	}
}
