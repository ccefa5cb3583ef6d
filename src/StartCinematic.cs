/*
 * Runs the opening cinematic. InitNew enables the component and picks one of six camera setups at
 * random. The Play coroutine then takes input away from the player, sets the vehicle to speed 40,
 * runs a timed steering pattern and waits 2.5 seconds before restoring the camera and input.
 * Steering targets set by the pattern coroutines are eased in Update, which sends the smoothed
 * value to the vehicle once vhc is assigned. InitMissionCamera instead flags a mission camera and
 * hands control to CameraLogic's tutorial monologue.
 */
using UnityEngine;
using System.Collections;

public class StartCinematic : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the last instance that woke.
    /// </summary>
    public static StartCinematic Instance;

    /// <summary>
    /// Camera choice from InitNew, 0 to 5; Play1_Camera also reads it.
    /// </summary>
    int mode;

    VehiclePhysics vhc;
    public bool needMissionCinematicCamera;

    float steering;
    float steeringNeed;

    void Awake()
    {
        Instance = this;
    }

    public void InitNew()
    {
        this.enabled = true;
        // The integer overload of Random.Range excludes its maximum, giving 0 to 5 to match the
        // six cases.
        mode = Random.Range(0, 6);
        Logger.Log("CAMERA - " + mode);
        switch (mode)
        {
            case 0:
                CameraLogic.Instance.SetFixed(CameraLogic.eType.fix, new Vector3(-6, 0.5f, 74), new Vector3(-5, 59, 5), 45, true);
                break;
            case 1:
                // The third rotation component has a random size from 5 to 12 and a random sign.
                CameraLogic.Instance.SetFixed(CameraLogic.eType.fix, new Vector3(10, 0.5f, 50), new Vector3(-8, -23, Random.Range(5f, 12f) * Mathf.Sign(Random.value - 0.5f)), 30, true);
                break;
            case 2:
                CameraLogic.Instance.SetFixed(CameraLogic.eType.fix, new Vector3(12, 27, 70), new Vector3(68, -45, 0), 40, true);
                break;
            case 3:
                CameraLogic.Instance.SetFixed(CameraLogic.eType.fix, new Vector3(2.3f, 0.1f, 77), new Vector3(350, 0, 0), 40, true);
                break;
            case 4:
                CameraLogic.Instance.SetFixed(CameraLogic.eType.follow_fix, new Vector3(2, 0.5f, -5), new Vector3(0, 0, 6), 55, true);
                break;
            case 5:
                CameraLogic.Instance.SetFixed(CameraLogic.eType.fix_followlook, new Vector3(8, 0.5f, 90), new Vector3(0, 150, 0), 35, true);
                break;
        }

    }

    public void InitMissionCamera(int animIdx, float animTime)
    {

        needMissionCinematicCamera = true;
        this.enabled = true;

        CameraLogic.Instance.PlayTutorialMonologue(animIdx, animTime);
    }

    public IEnumerator Play()
    {
        vhc = GameLogic.Instance.vehicle.vehiclePhysics;
        vhc.isInputEnabled = false;

        // With playMode 0, the Play1 sequence runs.
        int playMode = 0;
        switch (playMode)
        {
            case 0:
                yield return StartCoroutine(Play1());
                break;
            case 1:
                yield return StartCoroutine(Play2());
                break;
        }

        // Reached after the sequence's 2.5 second wait. Disabling the component also stops Update
        // from applying steering.
        CameraLogic.Instance.ResetFixed();
        vhc.isInputEnabled = true;
        this.enabled = false;
    }

    public IEnumerator Play1()
    {
        Logger.Log("play1");
        vhc.SetInstanceSpeed(40f);
        // Both coroutines start without being awaited; only the 2.5 second wait below sets how
        // long Play1 lasts.
        StartCoroutine(Play1_Steering());
        StartCoroutine(Play1_Camera());
        yield return new WaitForSeconds(2.5f);
    }

    public IEnumerator Play2()
    {
        Logger.Log("play1");
        vhc.SetInstanceSpeed(40f);
        // Same speed, camera routine and length as Play1, with a longer, simpler steering pattern.
        StartCoroutine(Play2_Steering());
        StartCoroutine(Play1_Camera());
        yield return new WaitForSeconds(2.5f);
    }

    IEnumerator Play1_Steering()
    {
        // Timed sequence of steering targets in the range -1 to 1; SetVhcInput only changes the
        // target, and Update eases toward it.
        SetVhcInput(1);
        yield return new WaitForSeconds(0.3f);
        SetVhcInput(0);
        yield return new WaitForSeconds(0.7f);
        SetVhcInput(-1);
        yield return new WaitForSeconds(0.25f);
        SetVhcInput(1);
        yield return new WaitForSeconds(0.35f);
        SetVhcInput(0);
        yield return new WaitForSeconds(0.6f);
        SetVhcInput(-1);
        yield return new WaitForSeconds(0.4f);
        SetVhcInput(1);
        yield return new WaitForSeconds(0.2f);
        SetVhcInput(0);
    }

    IEnumerator Play2_Steering()
    {
        SetVhcInput(1);
        yield return new WaitForSeconds(1f);
        SetVhcInput(0);
        yield return new WaitForSeconds(0.5f);
        SetVhcInput(-1);
        yield return new WaitForSeconds(1.5f);
        SetVhcInput(0);
    }

    void SetVhcInput(float i)
    {
        steeringNeed = i;
    }

    // Update is called once per frame
    void Update()
    {
        if (vhc != null)
        {
            // Exponential ease: each frame closes 10 times deltaTime of the remaining gap. At 60
            // frames per second that is about a sixth per frame, so a jump from 0 to 1 reaches
            // about 0.84 after 10 frames.
            steering += (steeringNeed - steering) * Time.deltaTime * 10.0f;
            vhc.SetInput(steering);
        }
    }

    IEnumerator Play1_Camera()
    {
        switch (mode)
        {
            // Camera cuts are scripted only for mode 7; other modes keep the camera chosen in
            // InitNew.
            case 7:
                yield return new WaitForSeconds(0.2f);
                CameraLogic.Instance.SetFixed(CameraLogic.eType.fix, new Vector3(30, 20, 40), new Vector3(22, -45, 15), 40, false);
                yield return new WaitForSeconds(1f);
                CameraLogic.Instance.SetFixed(CameraLogic.eType.fix, new Vector3(30, 20, 40), new Vector3(27, -35, 10), 15, false);
                yield return new WaitForSeconds(0.3f);
                CameraLogic.Instance.SetFixed(CameraLogic.eType.fix_followlook, new Vector3(30, 20, 40), new Vector3(27, -35, 10), 15, false);
                break;
            default:
                break;
        }
    }
}
