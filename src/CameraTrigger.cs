/*
 * Trigger volume that, for any collider, applies its height range to CameraLogic on entry and
 * restores 0 to 100 on exit.
 */
using UnityEngine;

public class CameraTrigger : MonoBehaviour {

    public float cameraMin;
    public float cameraMax = 100f;

    void OnTriggerEnter(Collider c)
    {
		Camera.main.GetComponent<CameraLogic> ().SetHeightClamp(cameraMin, cameraMax);
    }

    void OnTriggerExit(Collider c)
    {
		Camera.main.GetComponent<CameraLogic> ().SetHeightClamp(0f, 100f);
    }
}
