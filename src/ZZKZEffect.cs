/*
 * Scrolls and rotates up to three texture slots of a renderer's material over time: main, mask and
 * effect, each touched only when the material has the matching shader keyword. StartEffect calls
 * Init, which picks the shared material or the renderer's own instance and records which keywords
 * are present. It then starts a coroutine that sets the start offsets and rotations and advances
 * them by speed times frame time until duration seconds of play have passed. With isLoop, values
 * snap back to their start every loopDuration seconds, followed by a pause of loopDelay seconds.
 */
using System;
using UnityEngine;
using System.Collections;

public class ZZKZEffect : MonoBehaviour
{
    public Renderer renderer; // Renderer 컴포넌트 겟

    [Header("Common")]
    public float duration = 1f; // 총재생시간
    public float loopDuration = 1f;//루프 1회당 재생시간
    public float loopDelay = 1f; // 딜레이 타임.
    public bool isLoop; // 루프여부
    /// <summary>
    /// With the shared material, changes show on every renderer using that material.
    /// </summary>
    public bool useSharedMaterial = true;

    [Header("Main")]
    public float xSpeed_Main; // 움직이는 X스핏
    public float ySpeed_Main; // 움직이는 Y 스핏
    public Vector2 startOffset_Main; // 시작 옵셋
    public float rotSpeedMain; // 회전 스핏값 : Deg/sec
    public float startRotationMain; // 시작 각도

    [Header("Mask")]
    public float xSpeed_Mask; // 움직이는 X스핏
    public float ySpeed_Mask; // 움직이는 Y 스핏
    public Vector2 startOffset_Mask; // 시작 옵셋
    public float rotSpeedMask; // 회전 스핏값 : Deg/sec
    public float startRotationMask; // 시작 각도

    [Header("Effect")]
    public float xSpeed_Effect; // 움직이는 X스핏
    public float ySpeed_Effect; // 움직이는 Y 스핏
    public Vector2 startOffset_Effect; // 시작 옵셋
    public float rotSpeedEffect; // 회전 스핏값 : Deg/sec
    public float startRotationEffect; // 시작 각도
    public bool playOnEnable;

    private Material mat;

    private bool hasMainTex;
    private bool hasMask;
    private bool hasEffectTex;

    private void OnEnable()
    {
        if (playOnEnable)
        {
            StartEffect();
        }
    }

    private void Init()
    {
        if (useSharedMaterial)
        {
            mat = renderer.sharedMaterial; // 쉐어드 겟
        }
        else
        {
            mat = renderer.material;
        }

        // Keywords are matched by exact name in the material's shaderKeywords list.
        hasMainTex = Array.IndexOf(mat.shaderKeywords, "MAIN_TEX") != -1;
        hasMask = Array.IndexOf(mat.shaderKeywords, "MASK") != -1;
        hasEffectTex = Array.IndexOf(mat.shaderKeywords, "EFFECT_TEX") != -1;
    }

    [ContextMenu("Play")]
    public void StartEffect()
    {
        Init();
        StartCoroutine(Effect_Co());
    }

    /// <summary>
    /// Unity also calls a method named Reset on this component when it is reset in the editor; the
    /// flags are then false unless Init ran, so nothing is written.
    /// </summary>
    private void Reset()
    {
        if (hasMainTex)
        {
            mat.SetTextureOffset("_MainTex", startOffset_Main);
            mat.SetFloat("_MainTexRotation", startRotationMain);
        }
        if (hasMask)
        {
            mat.SetTextureOffset("_Mask", startOffset_Mask);
            mat.SetFloat("_MaskRotation", startRotationMask);
        }
        if (hasEffectTex)
        {
            mat.SetTextureOffset("_EffectTex", startOffset_Effect);
            mat.SetFloat("_EffectTexRotation", startRotationEffect);
        }
    }

    IEnumerator Effect_Co()
    {
        // 변수초기화
        Reset();
        float loopWait = 0;
        float loopPlay = loopDuration;
        float t = 0;

        // 루프 처리
        while (t < 1f)
        {
            if (loopWait <= 0)
            {
                if (hasMainTex)
                {
                    var offset = mat.GetTextureOffset("_MainTex");
                    // Offsets grow by speed times frame time, so xSpeed_Main 0.5 scrolls half a
                    // texture width per second; rotation grows by rotSpeedMain per second.
                    offset.x += Time.deltaTime * xSpeed_Main;
                    offset.y += Time.deltaTime * ySpeed_Main;
                    float rot = mat.GetFloat("_MainTexRotation");
                    rot += Time.deltaTime * rotSpeedMain;
                    mat.SetFloat("_MainTexRotation", rot);
                    mat.SetTextureOffset("_MainTex", offset);
                }
                if (hasMask)
                {
                    var offset = mat.GetTextureOffset("_Mask");
                    offset.x += Time.deltaTime * xSpeed_Mask;
                    offset.y += Time.deltaTime * ySpeed_Mask;
                    float rot = mat.GetFloat("_MaskRotation");
                    rot += Time.deltaTime * rotSpeedMask;
                    mat.SetFloat("_MaskRotation", rot);
                    mat.SetTextureOffset("_Mask", offset);
                }
                if (hasEffectTex)
                {
                    var offset = mat.GetTextureOffset("_EffectTex");
                    offset.x += Time.deltaTime * xSpeed_Effect;
                    offset.y += Time.deltaTime * ySpeed_Effect;
                    float rot = mat.GetFloat("_EffectTexRotation");
                    rot += Time.deltaTime * rotSpeedEffect;
                    mat.SetFloat("_EffectTexRotation", rot);
                    mat.SetTextureOffset("_EffectTex", offset);
                }
            }

            // 루프처리
            if (isLoop)
            {
                // Counts down the current loop pass; at zero the slots jump back to their start
                // values.
                loopPlay -= Time.deltaTime;

                if (loopPlay <= 0)
                {
                    // 리셋
                    Reset();

                    // 딜레이처리
                    loopWait = loopDelay;
                    // The pause yields at least one frame even with loopDelay 0, and t does not
                    // advance during it, so pauses lengthen the total run beyond duration.
                    while (loopWait >= 0)
                    {
                        yield return 0;
                        loopWait -= Time.deltaTime;
                    }
                    loopPlay = loopDuration;
                }
            }

            // t reaches 1 after duration seconds of unpaused frames: duration 2 at 60 fps takes
            // about 120 frames, and duration 0 ends the loop after the first frame.
            t += Time.deltaTime * 1f / duration;
            yield return 0;
        }
    }
}
