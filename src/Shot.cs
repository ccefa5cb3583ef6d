/*
 * Pairs a captured render texture with its epicness score; each read of shot builds a new cropped
 * Texture2D.
 */
using UnityEngine;
using System;

[Serializable]
public class Shot
{
	public RenderTexture rt_shot;

	public float epicness;

	public Texture2D shot
	{
		get
		{
			return GameLogic.Instance.vehicle.bestMoments.ConvertRT(rt_shot);
		}
	}

	public Shot(RenderTexture rt_shot, float epicness)
	{
		this.rt_shot = rt_shot;
		this.epicness = epicness;
	}
}
