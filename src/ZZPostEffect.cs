/*
 * Camera image effect that composes blur, radial blur, color-correction LUTs, two overlays, a
 * second LUT tint and bloom through one material. OnRenderImage toggles a shader keyword and sets
 * parameters for each effect, renders helper images into temporary render textures, then draws
 * everything in a final composite pass; when no effect is active it copies the image unchanged.
 * ShowOverlay, ChangeLUTTexture and the radial blur setters change fields that OnRenderImage reads
 * every frame, and fades run as coroutines on this component.
 */
using System;
using System.Collections;
using UnityStandardAssets.ImageEffects;
using UnityEngine;

[AddComponentMenu("Image Effects/ALNOVIK Post Effect")]
[RequireComponent (typeof(Camera))]
[ExecuteInEditMode]
public class ZZPostEffect : PostEffectsBase
{
	public static ZZPostEffect instance;
	
	public enum eBloom_Type 
	{
		Additive,
		Screen
	}
	
	/// <summary>
	/// Set in Awake from the camera of the static instance and used to map world positions to the
	/// radial blur center.
	/// </summary>
	new public Camera 		camera;
	
	[Range(0.0f,0.01f)]
	public float			Blur_Intensity;
	
	
	/// <summary>
	/// Each Permit_ flag is hidden in the Inspector and must also be true for the matching Enable_
	/// effect to render.
	/// </summary>
	[HideInInspector]
	public bool				Permit_Blur 				= true;
	public bool				Enable_Blur					= true;
	[Range(0,4)]
	public int				Blur_Quality				= 2;
	
	[HideInInspector]
	public bool				Permit_RadialBlur 			= true;
	public bool				Enable_RadialBlur			= true;

	[Range(-2.0f, 2.0f)] 
	public float 			RadialBlur_CenterX;
	
	[Range(-2.0f, 2.0f)] 
	public float 			RadialBlur_CenterY;

	
	[Range(0.0f, 0.2f)] 
	public float 			RadialBlur_Intensity 		= 1.0f;
	
	[Range(0.0f, 1.0f)]
	public float 			RadialBlur_Exposure 		= 1.0f;

	/// <summary>
	/// Runtime multiplier set by SetRadialBlurIntensity; the radial blur is skipped while it is
	/// zero, and otherwise it scales RadialBlur_Intensity.
	/// </summary>
	private float 			RadialBlur_Intensity_Gameplay = 1.0f;
	
	[Range(1, 3)]
	public int				RadialBlur_Quality			= 1;

	public bool				RadialBlur_Use_Complex_Shader = true;

	
	public Texture2D		RadialBlur_Mask;
	
	
	[HideInInspector]
	public bool 			Permit_ColorCorrection 		= true;
	public bool				Enable_ColorCorrection		= true;
	
	public Texture2D		ColorCorrection_LUT;
	
	[Range(0.0f, 1.0f)] 
	public float 			ColorCorrection_Contribution;
	
	public bool				Enable_Beast				= true;
	
	public Texture2D		Beast_LUT;
	
	[Range(0.0f, 1.0f)] 
	public float 			Beast_Blend;
	
	[HideInInspector]
	public bool 			Permit_SimpleOverlay 		= true;
	public bool				Enable_SimpleOverlay		= true;
	
	public Texture2D		SimpleOverlay;
	
	[Range(0.0f, 1.0f)] 
	public float 			SimpleOverlay_Intensity 	= 0.0f;
	
	[Range(0.0f, 1.0f)] 
	public float 			SimpleOverlay_Opacity;
	
	[HideInInspector]
	public bool 			Permit_ScreenOverlay 		= true;
	public bool				Enable_ScreenOverlay		= true;
	
	public Texture2D		ScreenOverlay;
	
	
	[HideInInspector]
	public bool 			Permit_Bloom 				= true;
	public bool				Enable_Bloom				= false;
	public eBloom_Type		Bloom_Type 					= eBloom_Type.Additive;
	
	[Range(0.0f, 1.5f)] 
	public float 			Bloom_Threshold 			= 0.25f;
	[Range(0.0f, 2.5f)] 
	public float 			Bloom_Intensity 			= 0.75f;
	[Range(0.25f, 5.5f)] 
	public float 			Bloom_BlurSize 				= 1.0f;
	[Range(1, 4)] 
	public int 				Bloom_BlurIterations 		= 1;
	
	public Texture2D		ColorCorrection_LUT_Blend;
	
	[Range(0.0f, 1.0f)]
	public float			ColorCorrection_Blend_Factor;
	
	public Shader shader;
	
	[HideInInspector]
	public Material material;
	
	private bool	canDisplayEffect;
	/// <summary>
	/// Starts true and is set true by every LUT fade, so each ChangeLUTTextureCo call first raises
	/// interruptChangeLUT and waits one frame.
	/// </summary>
	private bool	isChangingLUT				= true;
	/// <summary>
	/// Direction of the latest overlay fade; a newer DoOverlayFade overwrites it, which ends the
	/// loop of an older fade going the other way.
	/// </summary>
	private bool	isShow;
	private bool	interruptChangeLUT;
	
	private void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}
		
		camera = instance.GetComponent<Camera>() as Camera;
	}
	
	/// <summary>
	/// Returns whether the effect can run. The material is created from shader or reused, and its
	/// textures are bound here; ShowOverlay and the LUT methods bind their textures again when they
	/// change them.
	/// </summary>
	public override bool CheckResources ()
	{
		CheckSupport (false);
		
		material = CheckShaderAndCreateMaterial (shader, material);
		
		
		if(material != null)
		{
			material.SetTexture ("_SimpleOverlay_Tex", SimpleOverlay);
			material.SetTexture ("_ScreenOverlay_Tex", ScreenOverlay);
			material.SetTexture ("_RadialBlur_Mask", RadialBlur_Mask);
			material.SetTexture ("_ColorCorrection_LUT", ColorCorrection_LUT);
			material.SetTexture ("_ColorCorrection_LUT_Blend", ColorCorrection_LUT_Blend);
		}
		
		if (!isSupported)
			ReportAutoDisable ();
		
		return isSupported;
	}
	
	void OnEnable()
	{
		// Evaluated once on enable; while it is false, OnRenderImage only copies the image.
		canDisplayEffect = CheckResources ();
	}
	
	void OnDisable()
	{
		if(material)
		{
			DestroyImmediate(material);
		}
	}
	
	void OnRenderImage (RenderTexture source,RenderTexture destination)
	{
		if (!canDisplayEffect)
		{
			Graphics.Blit(source, destination);
			return;
		}
		
		// Stays true unless some effect below is active, in which case composite pass 3 is used
		// instead of a plain copy.
		bool	passThrough = true;
		material.mainTexture = source;
		RenderTexture rBlur = null;
		
		if (Permit_Blur && Enable_Blur && Blur_Intensity != 0.0f)
		{
			passThrough = false;
			material.EnableKeyword("ZZ_BLUR");
			
			// The blur target shrinks less as quality rises: quality 0 divides by 3, quality 2 by
			// 2 and quality 4 by 1, so a 1920-pixel-wide source at quality 2 gives 960.
			rBlur = RenderTexture.GetTemporary((int)(source.width / (3.0f - Blur_Quality * 0.5f)), (int)(source.height / (3.0f - Blur_Quality * 0.5f)), source.depth);
			rBlur.filterMode = FilterMode.Bilinear;
			
			material.SetFloat("_Blur_Intensity", Blur_Intensity);
			Graphics.Blit(source, rBlur, material, 0);
			// rBlur is kept until after the final composite, which samples it, and is released at
			// the end.
			material.SetTexture("_Blur_Tex", rBlur);
		}
		else
		{
			material.DisableKeyword("ZZ_BLUR");
		}
		
		if (Permit_RadialBlur && Enable_RadialBlur && RadialBlur_Intensity != 0.0f && RadialBlur_Intensity_Gameplay != 0.0f)  
		{
			passThrough = false;
			material.EnableKeyword("ZZ_RADIAL_BLUR");
			
			// The radial blur target is the source divided by 4 minus quality, using integer
			// division: quality 1 gives a third, so 1920 becomes 640, and quality 3 gives full
			// size.
			RenderTexture rRadialBlur = RenderTexture.GetTemporary(source.width / (4 - RadialBlur_Quality), source.height / (4 - RadialBlur_Quality), source.depth);
			rRadialBlur.filterMode = FilterMode.Bilinear;
			
			material.SetFloat("_RadialBlur_CenterX", RadialBlur_CenterX);
			material.SetFloat("_RadialBlur_CenterY", RadialBlur_CenterY);
			// The effective intensity is the Inspector value times the gameplay multiplier, for
			// example 0.1 * 0.5 = 0.05.
			material.SetFloat("_RadialBlur_Intensity", RadialBlur_Intensity * RadialBlur_Intensity_Gameplay);
			material.SetFloat("_RadialBlur_Exposure", RadialBlur_Exposure);
			
			
			if(RadialBlur_Use_Complex_Shader)
			{
				Graphics.Blit(source, rRadialBlur, material, 2);
			}
			else
			{
				Graphics.Blit(source, rRadialBlur, material, 1);
			}
			material.SetTexture("_RadialBlur_Tex", rRadialBlur);
			RenderTexture.ReleaseTemporary(rRadialBlur);
		}
		else
		{
			material.DisableKeyword("ZZ_RADIAL_BLUR");
		}
		
		if(Permit_ColorCorrection && Enable_ColorCorrection && ColorCorrection_Contribution != 0.0f)
		{
			passThrough = false;
			material.EnableKeyword("ZZ_COLOR_CORRECTION");
			material.SetFloat("_ColorCorrection_Contribution", ColorCorrection_Contribution);
			// Blending toward the second LUT needs a non-zero factor and a blend texture that is
			// set and differs from the main LUT.
			if(ColorCorrection_Blend_Factor != 0.0f && ColorCorrection_LUT_Blend != null 
			   && ColorCorrection_LUT != ColorCorrection_LUT_Blend)
			{
				material.EnableKeyword("ZZ_COLOR_CORRECTION_BLEND");
				material.SetFloat ("_ColorCorrection_Blend_Factor", ColorCorrection_Blend_Factor);
			}
			else
			{
				material.DisableKeyword("ZZ_COLOR_CORRECTION_BLEND");
			}
			
			
			
		}
		else
		{
			material.DisableKeyword("ZZ_COLOR_CORRECTION");
		}
		
		if(Permit_SimpleOverlay && Enable_SimpleOverlay && SimpleOverlay_Intensity != 0.0f && SimpleOverlay != null)
		{
			passThrough = false;
			
			material.EnableKeyword("ZZ_SIMPLE_OVERLAY");
			material.SetFloat("_SimpleOverlay_Intensity", SimpleOverlay_Intensity);
			material.SetFloat("_SimpleOverlay_Opacity", SimpleOverlay_Opacity);
		}
		else
		{
			material.DisableKeyword("ZZ_SIMPLE_OVERLAY");
		}
		
		// Unlike the simple overlay, the screen overlay has no intensity and is on whenever its
		// texture is set.
		if(Permit_ScreenOverlay && Enable_ScreenOverlay && ScreenOverlay != null)
		{
			passThrough = false;
			material.EnableKeyword("ZZ_SCREEN_OVERLAY");
		}
		else
		{
			material.DisableKeyword("ZZ_SCREEN_OVERLAY");
		}
		
		// This LUT tint has no Permit flag and runs whenever it is enabled and its texture is set.
		if(Enable_Beast && Beast_LUT != null)
		{
			passThrough = false;
			material.EnableKeyword("ZZ_COLOR");
			material.SetTexture("_Beast_LUT", Beast_LUT);
			material.SetFloat("_Beast_Blend", Beast_Blend);
		}
		else
		{
			material.DisableKeyword("ZZ_COLOR");
		}
		
		RenderTexture rBloom = null;
		if(Permit_Bloom && Enable_Bloom)
		{	
			passThrough = false;
			
			// Bloom works at a quarter of the source size, so 1920x1080 becomes 480x270, and the
			// blur size sent to the shader is halved.
			var divider = 4;
			var rtMultiplier = 0.5f;
			if(Bloom_Type == eBloom_Type.Additive)
			{
				material.DisableKeyword("ZZ_BLOOM_SCREEN");
				material.EnableKeyword("ZZ_BLOOM_ADDITIVE");
			}
			else if(Bloom_Type == eBloom_Type.Screen)
			{
				material.DisableKeyword("ZZ_BLOOM_ADDITIVE");
				material.EnableKeyword("ZZ_BLOOM_SCREEN");
			}
			
			material.SetVector("_Bloom_Parameter", new Vector4(Bloom_BlurSize * rtMultiplier, 0.0f, Bloom_Threshold, Bloom_Intensity));
			
			source.filterMode = FilterMode.Bilinear;		
			int w = source.width / divider;
			int h = source.height / divider;
			rBloom = RenderTexture.GetTemporary (w, h, 0, source.format);
			rBloom.filterMode = FilterMode.Bilinear;
			
			// Pass 4 fills the first bloom texture from the source; each iteration then runs pass
			// 5 and pass 6 in turn.
			Graphics.Blit (source, rBloom, material, 4);
			
			for(int i = 0; i < Bloom_BlurIterations; i++)
			{
				
				// The blur offset grows by 1 per iteration: with Bloom_BlurSize 1 and three
				// iterations it is 0.5, 1.5 and 2.5.
				material.SetVector("_Bloom_Parameter", new Vector4(Bloom_BlurSize * rtMultiplier + i * 1f, 0.0f, Bloom_Threshold, Bloom_Intensity));
				
				var rBloom2 = RenderTexture.GetTemporary (w, h, 0, source.format);
				rBloom2.filterMode = FilterMode.Bilinear;
				Graphics.Blit (rBloom, rBloom2, material, 5);
				// Each intermediate texture is released once the next one holds its result, so at
				// most two bloom textures exist at a time.
				RenderTexture.ReleaseTemporary (rBloom);
				rBloom = rBloom2;
				
				rBloom2 = RenderTexture.GetTemporary (w, h, 0, source.format);
				rBloom2.filterMode = FilterMode.Bilinear;
				Graphics.Blit (rBloom, rBloom2, material, 6);
				RenderTexture.ReleaseTemporary (rBloom);
				rBloom = rBloom2;
			}
			
			material.SetTexture ("_Bloom_Tex", rBloom);
		}
		else
		{
			material.DisableKeyword("ZZ_BLOOM_ADDITIVE");
			material.DisableKeyword("ZZ_BLOOM_SCREEN");
		}
		
		if(!passThrough)
		{
			Graphics.Blit (source, destination, material, 3);
		}
		else
		{
			Graphics.Blit(source, destination);
		}
		
		if (rBloom != null)
		{
			RenderTexture.active = null;
			RenderTexture.ReleaseTemporary (rBloom);
		}
		
		if (rBlur != null)
		{
			RenderTexture.ReleaseTemporary (rBlur);
		}
	}
	
	/// <summary>
	/// Sets the overlay opacity and, when given, a new overlay texture, then shows or hides the
	/// overlay. Without fade the intensity jumps straight to 1 or 0. Does nothing before the
	/// material exists.
	/// </summary>
	public void ShowOverlay(bool show, bool fade, float speed, float opacity = 0.5f, Texture2D overlayTex = null)
	{	
		if (material == null)
		{
			return;
		}
		
		SimpleOverlay_Opacity = opacity;
		
		if(overlayTex != null)
		{
			SimpleOverlay = overlayTex;
		}
		
		material.SetTexture("_SimpleOverlay_Tex", SimpleOverlay);
		
		
		if (fade == false)
		{
			Enable_SimpleOverlay = show;
			SimpleOverlay_Intensity = show ? 1.0f : 0.0f;
		}
		else
		{
			StartCoroutine (DoOverlayFade (show, speed));
		}
	}
	
	/// <summary>
	/// Moves SimpleOverlay_Intensity by speed per second, clamped to 0..1, so speed 2 takes half a
	/// second from 0 to 1. A fade stops early when a newer one flips isShow. The show loop
	/// re-enables the overlay each frame because an interrupted hide fade still switches it off
	/// when its loop exits.
	/// </summary>
	public IEnumerator DoOverlayFade (bool show, float speed)
	{
		isShow = show;
		Enable_SimpleOverlay = true;
		
		if (isShow == true)
		{
			while (isShow == true && SimpleOverlay_Intensity < 1.0f)
			{
				if(Enable_SimpleOverlay != true)
				{
					Enable_SimpleOverlay = true;
				}
				
				SimpleOverlay_Intensity = Mathf.Clamp01 (SimpleOverlay_Intensity + (Time.deltaTime * speed));
				yield return 0;
			}
		}
		else
		{
			while (isShow == false && SimpleOverlay_Intensity > 0.0f)
			{
				SimpleOverlay_Intensity = Mathf.Clamp01 (SimpleOverlay_Intensity - (Time.deltaTime * speed));
				yield return 0;
			}
			
			Enable_SimpleOverlay = false;
		}
	}
	
	/// <summary>
	/// A zero duration swaps the LUT and contribution at once; any other duration starts a fade
	/// that blends toward the new LUT. Does nothing before the material exists.
	/// </summary>
	public void ChangeLUTTexture (Texture2D newTex, float newContribution, float duration)
	{
		if (material == null)
		{
			return;
		}
		
		if(duration == 0.0f)
		{
			ColorCorrection_LUT = newTex;
			material.SetTexture ("_ColorCorrection_LUT", newTex);
			ColorCorrection_Contribution = newContribution;
		}
		else
		{
			StartCoroutine (ChangeLUTTextureCo (newTex, newContribution, duration));
		}
	}
	
	private IEnumerator ChangeLUTTextureCo (Texture2D newTex, float newContribution, float duration)
	{
		// Waits one frame so that a fade already running sees the flag after its yield and stops.
		if (isChangingLUT)
		{
			interruptChangeLUT = true;
			yield return 0;
		}
		
		interruptChangeLUT = false;
		isChangingLUT = true;
		
		material.EnableKeyword("ZZ_COLOR_CORRECTION_BLEND");
		
		// During the fade the old LUT stays the main texture and newTex is the blend texture. With
		// duration 2, at t = 0.5 the blend factor is 0.25 and the contribution is a quarter of the
		// way to newContribution.
		float oContrib = ColorCorrection_Contribution;
		
		ColorCorrection_LUT_Blend = newTex;
		material.SetTexture ("_ColorCorrection_LUT_Blend", newTex);
		
		float t = 0.0f;
		while (t < duration)
		{
			ColorCorrection_Contribution = Mathf.Lerp (oContrib, newContribution, t / duration);
			ColorCorrection_Blend_Factor = t / duration;
			material.SetFloat ("_ColorCorrection_Blend_Factor", ColorCorrection_Blend_Factor);
			yield return 0;
			
			// An interrupted fade leaves the contribution where it is, and the next fade starts
			// from that value.
			if (interruptChangeLUT)
			{
				material.DisableKeyword("ZZ_COLOR_CORRECTION_BLEND");
				yield break;
			}
			
			t += Time.deltaTime;
		}
		
		// At the end newTex becomes the main LUT and the blend factor returns to 0, so the blend
		// keyword is no longer needed.
		ColorCorrection_LUT = newTex;
		material.SetTexture ("_ColorCorrection_LUT", ColorCorrection_LUT);
		ColorCorrection_Contribution = newContribution;
		ColorCorrection_Blend_Factor = 0;
		material.SetFloat ("_ColorCorrection_Blend_Factor", ColorCorrection_Blend_Factor);
		material.DisableKeyword("ZZ_COLOR_CORRECTION_BLEND");
	}
	

	public void SetRadialBlurIntensity(float intensity)
	{	
		RadialBlur_Intensity_Gameplay = intensity;
	}

	/// <summary>
	/// Converts a world position to viewport coordinates and clamps each axis to 0..1, so
	/// off-screen points pin the center to the edge; nothing changes without a camera.
	/// </summary>
	public void SetRadialBlurCenter(Vector3 worldPos)
	{
		if(camera != null)
		{
			Vector3 center = camera.WorldToViewportPoint(worldPos);
			RadialBlur_CenterX = Mathf.Clamp01(center.x);
			RadialBlur_CenterY = Mathf.Clamp01(center.y);
		}
	}
}
