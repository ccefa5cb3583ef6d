/*
 * Applies a quality level to the camera on this object. It sets post-effect permissions from a
 * per-quality CameraSetting, sets the far clip plane, rescales fog in one scene, and sets the road
 * object generation distance. The cameraSettings list is indexed by the eQuality value, so it
 * needs one entry per level, in enum order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Per-quality flags that QualitySetting_Camera copies onto the post effect's permissions.
/// </summary>
[Serializable]
public class CameraSetting
{
	public bool useBlur;

	public bool useRadialBlur;

	public bool useColorCorrection;

	public bool useSimpleOverlay;

	public bool useScreenOverlay;

	public bool useBloom;
}
public class QualitySetting_Camera : QualitySetting
{
	public List<CameraSetting> cameraSettings = new List<CameraSetting>();

	private bool fogBaseStored;

	private float baseFogStartDistance;

	private float baseFogEndDistance;

	public override void SetQuality(eQuality quality)
	{
		CameraSetting cameraSetting = cameraSettings[(int)quality];
		ZZPostEffect postEffect = base.gameObject.GetComponent<ZZPostEffect>();
		if (postEffect != null)
		{
			postEffect.enabled = cameraSetting.useBlur || cameraSetting.useRadialBlur || cameraSetting.useColorCorrection || cameraSetting.useSimpleOverlay || cameraSetting.useScreenOverlay || cameraSetting.useBloom;
			postEffect.Permit_Blur = cameraSetting.useBlur;
			postEffect.Permit_RadialBlur = cameraSetting.useRadialBlur;
			postEffect.Permit_ColorCorrection = cameraSetting.useColorCorrection;
			postEffect.Permit_SimpleOverlay = cameraSetting.useSimpleOverlay;
			postEffect.Permit_ScreenOverlay = cameraSetting.useScreenOverlay;
			postEffect.Permit_Bloom = cameraSetting.useBloom;
		}
		Camera cam = base.gameObject.GetComponent<Camera>();
		// Turret mode overrides the quality-based far plane with a fixed 100.
		if (GameLogic.Instance != null && GameLogic.Instance.gameMode.IsTurretMode)
		{
			cam.farClipPlane = 100f;
		}
		else
		{
			// Levels without a case here, such as max, keep the camera's current far plane.
			switch (quality)
			{
			case eQuality.low:
				cam.farClipPlane = 190f;
				break;
			case eQuality.medium:
				cam.farClipPlane = 230f;
				break;
			case eQuality.high:
				cam.farClipPlane = 260f;
				break;
			case eQuality.ultra:
				cam.farClipPlane = 300f;
				break;
			}
		}
		// In build index 3, fog scales with the far plane. For example, 230 / 300 is about 0.77.
		// The fog values seen on the first call are kept and scaled, so repeated calls do not compound.
		if (SceneManager.GetActiveScene().buildIndex == 3)
		{
			if (!fogBaseStored)
			{
				baseFogStartDistance = RenderSettings.fogStartDistance;
				baseFogEndDistance = RenderSettings.fogEndDistance;
				fogBaseStored = true;
			}
			RenderSettings.fogStartDistance = baseFogStartDistance * (cam.farClipPlane / 300f);
			RenderSettings.fogEndDistance = baseFogEndDistance * (cam.farClipPlane / 300f);
		}
		// The generation distance depends only on turret mode, not on quality.
		if (RoadObjectGenerator.Instance != null)
		{
			if (GameLogic.Instance.gameMode.IsTurretMode)
			{
				RoadObjectGenerator.Instance.GenerateDistance = 170f;
			}
			else
			{
				RoadObjectGenerator.Instance.GenerateDistance = 305f;
			}
		}
	}
}
