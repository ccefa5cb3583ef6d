/*
 * Scrolls up to two texture offsets, _Mask and _EffectTex, on a renderer's material for a set
 * time. It starts on enable when playOnEnable is set, or from the Play context menu, and it also
 * runs in edit mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class TextureScrollEffect : MonoBehaviour {

    public Renderer renderer;
    public float duration = 1;
    Material mat;

    public Vector2 startOffset_Mask;
    public Vector2 startOffset_Effect;

    public float xSpeed_Mask = 1;
    public float ySpeed_Mask = 1;
    public float xSpeed_Effect = 1;
    public float ySpeed_Effect = 1;
    public bool playOnEnable = false;
    bool hasMask=false;
    bool hasEffectTex = false;
  
	void OnEnable ()
    {
        if (playOnEnable)
            StartEffect();
	}
	void Init()
    {
      // The shared material is changed rather than a per-renderer copy, so every renderer using it
      // sees the offsets; any property the shader lacks is skipped.
      mat = renderer.sharedMaterial;
        hasMask = mat.HasProperty("_Mask");
        hasEffectTex = mat.HasProperty("_EffectTex");
    }
    [ContextMenu ("Play")]
	public void StartEffect()
    {
        Init();
        StartCoroutine(Effect_Co());  
    }
    IEnumerator Effect_Co()
    {
        // Offsets restart from the start values on each play and are left where they end.
        if (hasMask)
            mat.SetTextureOffset("_Mask", startOffset_Mask);
        if (hasEffectTex)
            mat.SetTextureOffset("_EffectTex", startOffset_Effect);
        float t = 0;
        while (t < 1)
        {
            if (hasMask)
            {
                Vector2 offsetMask = mat.GetTextureOffset("_Mask");
                offsetMask.x += Time.deltaTime * xSpeed_Mask;
                offsetMask.y += Time.deltaTime * ySpeed_Mask;
                mat.SetTextureOffset("_Mask", offsetMask);
            }
            if (hasEffectTex)
            {
                Vector2 offsetEffect = mat.GetTextureOffset("_EffectTex");
                offsetEffect.x += Time.deltaTime * xSpeed_Effect;
                offsetEffect.y += Time.deltaTime * ySpeed_Effect;
                mat.SetTextureOffset("_EffectTex", offsetEffect);
            }
            // t reaches 1 after duration seconds: with a duration of 2 and an xSpeed_Mask of 0.5,
            // the mask moves about 1 unit in x.
            t += Time.deltaTime * (1 / duration);
            yield return 0;
        }
    }

}
