/*
 * Declares option enumerations for bloom and lens flare settings: flare style, tweak mode, HDR
 * bloom mode and screen blend mode, each numbered from zero.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public enum LensflareStyle34
    {
        Ghosting,
        Anamorphic,
        Combined
    }


    public enum TweakMode34
    {
        Basic,
        Complex
    }

    public enum HDRBloomMode
    {
        Auto,
        On,
        Off
    }

    public enum BloomScreenBlendMode
    {
        Screen,
        Add
    }
}
