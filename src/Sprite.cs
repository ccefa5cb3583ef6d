/*
 * Serializable image description: a Resources name loaded on demand as a texture or material, with
 * offset and scale values.
 */
using UnityEngine;
using System;

[Serializable]
public class Sprite {
    public Vector2 offset;
    public Vector2 scale;
    public string resourceName;

    public Texture2D GetTexture() {
        return Resources.Load<Texture2D> (resourceName);
    }

    public Material GetMaterial()
    {
        return Resources.Load<Material>(resourceName);
    }
}
