/*
 * Once a root is set, each frame moves this object against the root's planar movement, scaled by
 * 1/layer and applied in its own local axes, so layer 2 moves it half as far.
 */
using UnityEngine;

public class GUI_ParallaxLayer : MonoBehaviour
{
    [Header("(higher value = more far)")]
    public float layer = 1f;

    private Transform root;
    private Vector3 lastPos;
    private Vector3 diff;
    private float offset;

    private void Awake()
    {
        offset = 1f / layer;
    }

    private void SetParallaxRoot(Transform t)
    {
        Debug.Log("SET ROOT - " + name);
        root = t;
        lastPos = root.transform.position;
    }

    // Update is called once per frame
    private void Update()
    {
        if (root == null)
        {
            return;
        }
        // Z movement of the root is dropped, so only x and y drive the layer.
        diff = root.transform.position - lastPos;
        diff.z = 0;
        transform.Translate(-diff * offset);
        lastPos = root.transform.position;
    }
}
