/*
 * Sizes the splash image to fill the camera view, then sends the player to the first level or to
 * the garage.
 */
using UnityEngine;

using UnityEngine.UI;

public class Splash : MonoBehaviour
{
    public GameObject splashImage;
    public ZZPostEffect postEffect;

    void Awake()
    {
        Vector3 vs = new Vector3();
        // Example: orthographic size 5 on a 16:9 screen gives 10 by about 17.8 units.
        vs.y = Camera.main.orthographicSize * 2;
        vs.x = vs.y * ((float)Screen.width / Screen.height);
        vs.z = 1;
        splashImage.transform.localScale = vs;
        Time.maximumDeltaTime = 10f;
    }

    void SStart()
    {
        // A first-tier mission level of 0 or less starts Endless at tier 1, level 0.
        if (User.ActualMissionLevel[eTier.tier1] <= 0)
        {
            CGame.ActualTier = eTier.tier1;
            CGame.ActualLevelId = 0;
            Application.LoadLevel("Endless");
        }
        else
        {
            Application.LoadLevel("Garage");
        }
        Application.targetFrameRate = -1;
    }

    void Start()
    {
        Application.targetFrameRate = 40;
        SStart();
    }
}
