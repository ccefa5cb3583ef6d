/*
 * Tints a renderer's material from minColor to maxColor as the vehicle's Z moves from minDistance
 * to maxDistance short of this object's Z.
 */
using UnityEngine;

public class TunnelEnd : MonoBehaviour
{
    public Renderer rend;

    public float minDistance;
    public float maxDistance;

    public Color minColor;
    public Color maxColor;

    // Update is called once per frame
    void Update()
    {
        if (GameLogic.Instance == null || GameLogic.Instance.vehicle == null)
            return;

        float t = 0.0f;

        Vector3 playerPos = GameLogic.Instance.vehicle.transform.position;

        float min = transform.position.z - minDistance;
        float max = transform.position.z - maxDistance;

        // For example, an object at z 100 with minDistance 50 and maxDistance 10 gives t = 0.5 for
        // a vehicle at z 70; clamping holds t at 0 before the range and 1 after it.
        t = Mathf.InverseLerp(min, max, playerPos.z);
        t = Mathf.Clamp01(t);

        // Renderer.material gives this renderer its own material instance, so other renderers that
        // share the material are not tinted.
        rend.material.color = Color.Lerp(minColor, maxColor, t);
    }
}
