/*
 * Every 1/fps seconds, snaps the object to a random point within a circle of radius amount around
 * its Awake position, keeping its current z.
 */
using UnityEngine;

public class GUI_Wiggler : MonoBehaviour
{
    public float fps = 20f;
    public float amount = 5f;
    private Vector3 pos;
    private float invfps;
    private float time;

    private void Awake()
    {
        pos = transform.position;
        invfps = 1f / fps;
        // The first jump comes after one full interval: fps 20 gives 0.05 s.
        time = invfps;
    }

    private void Update()
    {
        time -= Time.deltaTime;
        if (time <= 0f)
        {
            time = invfps;
            pos.z = transform.position.z;
            Vector2 offset = UnityEngine.Random.insideUnitCircle;
            transform.position = pos + new Vector3(offset.x, offset.y, 0f) * amount;
        }
    }
}
