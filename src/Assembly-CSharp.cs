/// <summary>
/// Runs the garage scene and a few in-game helpers. GarageCamera moves a pivot transform and its
/// child camera: SetFreeCam starts an eased blend toward preset rotations, and Update combines that
/// blend with drag rotation, an idle sway and a smoothed dolly distance. GarageLogic keeps one
/// displayed vehicle instance and replaces it on each load, while GarageSounds switches and fades
/// audio objects. HeadshotIndicatorPool lends out inactive indicators, which hand themselves back
/// two seconds after being enabled. ImportPatterns builds pattern and element GameObjects from a
/// JSON text asset, and IngameTutorial holds a tutorial id with two flags.
/// </summary>
public class GarageCamera : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened camera is the one referenced.
    /// </summary>
    public static GarageCamera instance;
    public UnityEngine.Camera cam;
    /// <summary>
    /// Pivot rotation applied by Init. Its pitch and roll are also used for the idle sway target.
    /// </summary>
    private UnityEngine.Vector3 DEFAULT_ANGLES = new UnityEngine.Vector3(5f, 317f, 0f);
    /// <summary>
    /// Target local z of the child camera. In free mode Update overwrites it each frame with
    /// -current_CamDistance, so vector.w only takes effect in fixed mode.
    /// </summary>
    private float targetPos;
    private UnityEngine.Quaternion sourceRot;
    private UnityEngine.Quaternion targetRot;
    /// <summary>
    /// Start and end local rotations of the child camera, blended alongside the pivot's sourceRot
    /// and targetRot.
    /// </summary>
    private UnityEngine.Quaternion sourceRot2;
    private UnityEngine.Quaternion targetRot2;
    /// <summary>
    /// Starts true, so SetFreeCam(true, ...) does nothing until the view has left free mode. Init
    /// does that through SetDefaultCamPos.
    /// </summary>
    private bool isFreeCam = true;
    private PinchZoom pZoom;
    private bool isDown;
    /// <summary>
    /// Reset to the current pointer each frame while dragging, so each delta covers one frame only.
    /// </summary>
    private UnityEngine.Vector3 dragStart;
    /// <summary>
    /// Drag angular speeds in degrees per second. They keep decaying after release to give inertia.
    /// </summary>
    private float dragVelX;
    private float dragVelY;
    /// <summary>
    /// When false, presses and releases still start and end drags, but no rotation or inertia is
    /// applied.
    /// </summary>
    public bool Rotate = true;
    private UnityEngine.Vector3 rotationCenter = UnityEngine.Vector3.zero;
    private float current_CamDistance = 8f;
    public float target_CamDistance = 8f;
    private float fixRotateSpeed = 10f;
    /// <summary>
    /// Pivot yaw saved when leaving free mode, reused as the target yaw when free mode returns.
    /// </summary>
    private float lastYrotate;
    private UnityEngine.Vector3 currentRot = UnityEngine.Vector3.zero;
    private float rotPercent;
    /// <summary>
    /// True when no blend is running. FixPosUpdate does nothing while it is set.
    /// </summary>
    private bool stopRot = true;
    /// <summary>
    /// Set to -2 during a drag, so the idle sway resumes 2 s after release and ramps up over the
    /// next 3 s.
    /// </summary>
    private float rotateTime;
    /// <summary>
    /// Replaced with Screen.height in Init. Together with _screenHeightMinus it bounds where a drag
    /// may start.
    /// </summary>
    private float _screenHeight = 768f;
    private float _screenHeightMinus = 100f;

    public GarageCamera()
    {
    }

    /// <summary>
    /// Ignored when already free and asked for free. A zero vector keeps the previous targets and
    /// progress and only restarts the blend. Otherwise vector.x and z give pitch and roll, vector.y
    /// gives yaw except in free mode where lastYrotate is used, and vector.w gives the camera
    /// depth.
    /// </summary>
    public void SetFreeCam(bool free, UnityEngine.Vector4 vector, UnityEngine.Vector3 childCamRot, bool instant)
    {
        if (isFreeCam && free)
        {
            return;
        }
        if (isFreeCam && !free)
        {
            lastYrotate = transform.localEulerAngles.y;
        }
        isFreeCam = free;
        if (vector != UnityEngine.Vector4.zero)
        {
            targetPos = vector.w;
            sourceRot = transform.rotation;
            sourceRot2 = cam.transform.localRotation;
            targetRot = UnityEngine.Quaternion.Euler(vector.x, free ? lastYrotate : vector.y, vector.z);
            targetRot2 = UnityEngine.Quaternion.Euler(childCamRot.x, childCamRot.y, childCamRot.z);
            rotPercent = 0f;
        }
        stopRot = false;
        // Snaps to the targets. stopRot stays false, so the next FixPosUpdate passes 0.99, stops,
        // and applies the same targets again.
        if (instant)
        {
            transform.rotation = targetRot;
            cam.transform.localRotation = targetRot2;
            rotPercent = 1f;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Disabling the component halts Update. The Animation component is expected on the same
    /// object.
    /// </summary>
    public void Pause()
    {
        enabled = false;
        UnityEngine.Animation anim = GetComponent<UnityEngine.Animation>();
        anim.Stop();
    }

    public void Resume()
    {
        enabled = true;
        UnityEngine.Animation anim = GetComponent<UnityEngine.Animation>();
        anim.Play();
    }

    private void Update()
    {
        // Idle sway runs before the blend, so a running blend overrides it in the same frame.
        if (isFreeCam)
        {
            RotateUpdate();
        }
        FixPosUpdate();
        RotateInputUpdate();
        current_CamDistance = UnityEngine.Mathf.Lerp(current_CamDistance, target_CamDistance, UnityEngine.Time.deltaTime * 3f);
        if (isFreeCam)
        {
            targetPos = -current_CamDistance;
        }
        float targetHeight = isFreeCam ? 0.5f : 0f;
        UnityEngine.Vector3 camPos = cam.transform.localPosition;
        // Height eases toward 0.5 in free mode and 0 in fixed mode at about one unit of the gap
        // per second. Depth moves ten times faster: with dt 0.02, z at -9 and target -12, depth
        // becomes -9 + (-3)(0.02)(10) = -9.6.
        float height = camPos.y + (targetHeight - camPos.y) * UnityEngine.Time.deltaTime;
        float depth = camPos.z + (targetPos - camPos.z) * UnityEngine.Time.deltaTime * fixRotateSpeed;
        cam.transform.localPosition = new UnityEngine.Vector3(0f, height, depth);
    }

    /// <summary>
    /// Sets the default pose, reads the screen height for the drag band, and takes the selected
    /// vehicle's garage distance from CGame storage. It then snaps into the fixed view.
    /// </summary>
    private void Init()
    {
        transform.eulerAngles = DEFAULT_ANGLES;
        cam.transform.localEulerAngles = UnityEngine.Vector3.zero;
        cam.transform.localPosition = new UnityEngine.Vector3(0f, 0.5f, -9f);
        _screenHeight = UnityEngine.Screen.height;
        pZoom = gameObject.GetComponent<PinchZoom>();
        target_CamDistance = CGame.Instance.storage.GetVehicle(User.SelectedVehicle).cameraDistanceInGarage;
        SetDefaultCamPos(true);
    }

    public void SetDefaultCamPos(bool instant)
    {
        Set(false, instant);
    }

    public void Set(bool isFreeView, bool instant)
    {
        if (isFreeView)
        {
            // In free mode the yaw 317 is replaced by lastYrotate, and the child camera returns to
            // zero local rotation.
            SetFreeCam(true, new UnityEngine.Vector4(5f, 317f, 0f, -12f), new UnityEngine.Vector3(0f, 0f, 0f), instant);
        }
        else
        {
            SetFreeCam(false, new UnityEngine.Vector4(10.7f, -34f, -2f, -12f), new UnityEngine.Vector3(2.75f, 11f, 0f), instant);
        }
    }

    private void FixPosUpdate()
    {
        if (stopRot)
        {
            return;
        }
        // Progress grows 1.3 per second, so a blend lasts about 0.77 s. Easing by sin(p·π/2)
        // starts fast and slows at the end, for example p = 0.5 gives about 0.71.
        rotPercent += UnityEngine.Time.deltaTime * 1.3f;
        float ease = UnityEngine.Mathf.Sin(rotPercent * UnityEngine.Mathf.PI * 0.5f);
        transform.rotation = UnityEngine.Quaternion.Slerp(sourceRot, targetRot, ease);
        cam.transform.localRotation = UnityEngine.Quaternion.Slerp(sourceRot2, targetRot2, ease);
        // Near the end the blend snaps exactly onto the targets and stops.
        if (rotPercent > 0.99f)
        {
            stopRot = true;
            transform.rotation = targetRot;
            cam.transform.localRotation = targetRot2;
        }
    }

    /// <summary>
    /// The pointer must be strictly inside a band that leaves out the top and bottom margins. With
    /// height 768 that band is 100 &lt; y &lt; 668.
    /// </summary>
    private bool IsValidInputPosition()
    {
        float y = UnityEngine.Input.mousePosition.y;
        return _screenHeightMinus < y && _screenHeight - _screenHeightMinus > y;
    }

    private void RotateInputUpdate()
    {
        if (!isFreeCam)
        {
            return;
        }
        // A drag can only start inside the band and left of the screen's right edge. A release
        // anywhere ends it and removes roll from the pivot.
        if (UnityEngine.Input.GetMouseButtonDown(0) && IsValidInputPosition() && UnityEngine.Input.mousePosition.x < UnityEngine.Screen.width)
        {
            isDown = true;
            dragStart = UnityEngine.Input.mousePosition;
        }
        if (UnityEngine.Input.GetMouseButtonUp(0))
        {
            UnityEngine.Vector3 euler = transform.localRotation.eulerAngles;
            euler.z = 0f;
            transform.localRotation = UnityEngine.Quaternion.Euler(euler);
            isDown = false;
        }
        if (!Rotate)
        {
            return;
        }
        if (isDown)
        {
            UnityEngine.Vector3 delta = dragStart - UnityEngine.Input.mousePosition;
            delta.x /= UnityEngine.Screen.width;
            delta.y /= UnityEngine.Screen.height;
            // The per-frame delta is normalized by screen size and then scaled. Moving 1% of the
            // width in one frame gives 40 deg/s on X, clamped to ±200. Moving 1% of the height
            // gives 25 deg/s on Y, clamped to ±150.
            dragVelX = UnityEngine.Mathf.Clamp(delta.x * 4000f, -200f, 200f);
            dragVelY = UnityEngine.Mathf.Clamp(delta.y * 2500f, -150f, 150f);
            dragStart = UnityEngine.Input.mousePosition;
            ApplyDragRotation();
        }
        else if (dragVelX != 0f)
        {
            // At dt 0.02 this keeps 90% per frame. The Max and Min with 0 stop a negative factor
            // on long frames from flipping the direction.
            float damping = 1f - UnityEngine.Time.deltaTime * 5f;
            if (dragVelX > 0f)
            {
                dragVelX = UnityEngine.Mathf.Max(dragVelX * damping, 0f);
            }
            else
            {
                dragVelX = UnityEngine.Mathf.Min(dragVelX * damping, 0f);
            }
            if (dragVelY > 0f)
            {
                dragVelY = UnityEngine.Mathf.Max(dragVelY * damping, 0f);
            }
            else
            {
                dragVelY = UnityEngine.Mathf.Min(dragVelY * damping, 0f);
            }
            ApplyDragRotation();
        }
    }

    /// <summary>
    /// Yaw turns around the world down axis through rotationCenter. Pitch is applied only when the
    /// resulting local x angle stays between 5 and 40, otherwise just the yaw step happens. Upward
    /// angles read near 360 and fall outside that range.
    /// </summary>
    private void ApplyDragRotation()
    {
        transform.RotateAround(rotationCenter, UnityEngine.Vector3.down, dragVelX * UnityEngine.Time.deltaTime);
        float pitch = transform.localEulerAngles.x + dragVelY * UnityEngine.Time.deltaTime;
        if (pitch > 5f && pitch < 40f)
        {
            transform.RotateAround(rotationCenter, transform.rotation * UnityEngine.Vector3.right, dragVelY * UnityEngine.Time.deltaTime);
        }
    }

    private void RotateUpdate()
    {
        if (isDown)
        {
            rotateTime = -2f;
            return;
        }
        rotateTime += UnityEngine.Time.deltaTime;
        if (rotateTime > 0f)
        {
            // The sway target yaw moves between 275 and 335 degrees, with a period of about 62.8
            // s.
            UnityEngine.Quaternion idleRot = UnityEngine.Quaternion.Euler(DEFAULT_ANGLES.x, 305f + 30f * UnityEngine.Mathf.Sin(UnityEngine.Time.time * 0.1f), DEFAULT_ANGLES.z);
            // The slerp factor ramps from 0 to deltaTime·0.15 during the first 3 s after
            // rotateTime turns positive.
            transform.rotation = UnityEngine.Quaternion.Slerp(transform.rotation, idleRot, UnityEngine.Time.deltaTime * 0.15f * UnityEngine.Mathf.Clamp01(rotateTime / 3f));
        }
    }
}


public class GarageEffects : UnityEngine.MonoBehaviour
{
    public UnityEngine.ParticleSystem sparksLight;

    public GarageEffects()
    {
    }

    private void Start()
    {
        StartCoroutine(SparkPump());
    }

    /// <summary>
    /// Waits a random 1 to 4 s, plays the sparks, then starts a fresh coroutine instead of looping
    /// in place.
    /// </summary>
    private System.Collections.IEnumerator SparkPump()
    {
        yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(1f, 4f));
        sparksLight.Play();
        StartCoroutine(SparkPump());
    }
}


public class GarageLogic : UnityEngine.MonoBehaviour
{
    private Vehicle vehicle;
    public UnityEngine.Material softShadow;
    public static GarageLogic Instance;

    public GarageLogic()
    {
    }

    private void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        LoadVehicle(User.SelectedVehicle);
    }

    /// <summary>
    /// The previous instance is destroyed before a new one is created, so at most one is tracked.
    /// The vehicle is placed at the origin, turned 180° around Y, and initialised with that
    /// vehicle's save data.
    /// </summary>
    public void LoadVehicle(eVehicle vType)
    {
        if (vehicle != null)
        {
            UnityEngine.Object.Destroy(vehicle.gameObject);
        }
        vehicle = UnityEngine.Object.Instantiate<Vehicle>(CGame.Instance.storage.GetVehicle(vType));
        vehicle.Init(true, User.GetVehicleSaveData(vType));
        vehicle.transform.position = UnityEngine.Vector3.zero;
        vehicle.transform.localRotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(0f, 180f, 0f));
    }

    public Vehicle GetVehicle()
    {
        return vehicle;
    }
}


public class GarageSounds : UnityEngine.MonoBehaviour
{
    public static GarageSounds instance;
    public UnityEngine.GameObject go_sounds;
    public UnityEngine.GameObject go_music;
    private UnityEngine.AudioSource menuMusic;
    /// <summary>
    /// Music volume captured at the start of a fade, the value MuteMusic lerps away from.
    /// </summary>
    private float oSoundVolume = 1f;
    private float sSoundVolume;

    public GarageSounds()
    {
    }

    private void Awake()
    {
        instance = this;
        // Applies the stored music setting as soon as the object wakes.
        Mute_Music(!User.IsMusicEnabled);
    }

    public void Mute_Sounds(bool mute)
    {
        go_sounds.SetActive(!mute);
    }

    public void Mute_Music(bool mute)
    {
        go_music.SetActive(!mute);
    }

    /// <summary>
    /// Fades the first child AudioSource of go_music to zero in 11 steps, 0.1 s apart. Starting at
    /// 0.8, the volume reads 0.8, then 0.72, and so on down to 0. The source is neither deactivated
    /// nor restored afterward.
    /// </summary>
    public System.Collections.IEnumerator MuteMusic()
    {
        menuMusic = go_music.transform.GetChild(0).gameObject.GetComponent<UnityEngine.AudioSource>();
        oSoundVolume = menuMusic.volume;
        sSoundVolume = 0f;
        for (int step = 0; step <= 10; step++)
        {
            menuMusic.volume = UnityEngine.Mathf.Lerp(oSoundVolume, sSoundVolume, step / 10f);
            yield return new UnityEngine.WaitForSeconds(0.1f);
        }
    }
}


public class GreenEye : UnityEngine.MonoBehaviour
{
    public float minAlpha;
    public UnityEngine.Renderer[] eyeRenderers;
    public float maxDistance = 50f;
    public float minDistance = 15f;
    public float maxAlpha = 1f;

    public GreenEye()
    {
    }

    private void Update()
    {
        // Reads GameLogic.Instance.vehicle each frame, so that vehicle must exist while this runs.
        float distance = UnityEngine.Vector3.Distance(transform.position, GameLogic.Instance.vehicle.transform.position);
        // InverseLerp clamps, so distances at or below minDistance give minAlpha and at or above
        // maxDistance give maxAlpha. With the defaults and minAlpha 0, a distance of 32.5 gives t
        // = 0.5 and alpha 0.5.
        float t = UnityEngine.Mathf.InverseLerp(minDistance, maxDistance, distance);
        float alpha = UnityEngine.Mathf.Lerp(minAlpha, maxAlpha, t);
        for (int i = 0; i < eyeRenderers.Length; i++)
        {
            UnityEngine.Color color = eyeRenderers[i].material.GetColor("_Color");
            color.a = alpha;
            eyeRenderers[i].material.SetColor("_Color", color);
        }
    }
}


public class HeadshotIndicator : UnityEngine.MonoBehaviour
{
    public UnityEngine.TextMesh lbl_text;

    public HeadshotIndicator()
    {
    }

    /// <summary>
    /// Runs each time the pool activates this indicator, restarting the two-second lifetime.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(Animate());
    }

    private void Awake()
    {
        if (lbl_text != null)
        {
            TextExtensions.SetText(lbl_text, Localization.Localize("LBL_headshot"), eFont.Font1, true, true);
        }
    }

    private System.Collections.IEnumerator Animate()
    {
        // Detached from the pool so it stays where it was placed. After 2 s Put reparents and
        // deactivates it.
        transform.parent = null;
        yield return new UnityEngine.WaitForSeconds(2f);
        HeadshotIndicatorPool.instance.Put(this);
    }

    private void Update()
    {
        // Turns to face the main camera every frame.
        transform.LookAt(UnityEngine.Camera.main.transform);
    }
}


public class HeadshotIndicatorPool : UnityEngine.MonoBehaviour
{
    public static HeadshotIndicatorPool instance;
    /// <summary>
    /// Loaded once from Resources on the first Fill and reused as the template for every copy.
    /// </summary>
    private HeadshotIndicator sample;
    private System.Collections.Generic.List<HeadshotIndicator> indicators = new System.Collections.Generic.List<HeadshotIndicator>();

    public HeadshotIndicatorPool()
    {
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Creates count inactive copies parented under the pool and appends them to the list.
    /// </summary>
    public void Fill(int count = 10)
    {
        if (sample == null)
        {
            sample = UnityEngine.Resources.Load<HeadshotIndicator>("HeadshotIndicator");
        }
        for (int i = 0; i < count; i++)
        {
            HeadshotIndicator indicator = UnityEngine.Object.Instantiate<HeadshotIndicator>(sample);
            indicator.gameObject.SetActive(false);
            indicator.transform.parent = transform;
            indicators.Add(indicator);
        }
    }

    /// <summary>
    /// Returns the first entry not active in the hierarchy and activates it. When none is free, the
    /// pool grows by one and returns the new entry.
    /// </summary>
    public HeadshotIndicator Get()
    {
        for (int i = 0; i < indicators.Count; i++)
        {
            if (!indicators[i].gameObject.activeInHierarchy)
            {
                indicators[i].gameObject.SetActive(true);
                return indicators[i];
            }
        }
        Fill(1);
        HeadshotIndicator added = indicators[indicators.Count - 1];
        added.gameObject.SetActive(true);
        return added;
    }

    /// <summary>
    /// The list already holds every indicator, so returning one only reparents and deactivates it.
    /// </summary>
    public void Put(HeadshotIndicator indicator)
    {
        indicator.transform.parent = transform;
        indicator.gameObject.SetActive(false);
    }
}


public class ImportPatterns : UnityEngine.MonoBehaviour
{
    public UnityEngine.TextAsset text;

    public ImportPatterns()
    {
    }

    /// <summary>
    /// Run from the component's context menu. It expects a root "data" array, where each pattern
    /// has length, difficulty and elements. Each element carries type, chance and px to rz values.
    /// </summary>
    [UnityEngine.ContextMenu("LoadPatterns")]
    public void LoadPatterns()
    {
        System.Collections.Hashtable root = MiniJSON.JsonDecode(text.text) as System.Collections.Hashtable;
        System.Collections.ArrayList patterns = root["data"] as System.Collections.ArrayList;
        int index = 0;
        foreach (object patternObj in patterns)
        {
            System.Collections.Hashtable patternData = (System.Collections.Hashtable)patternObj;
            UnityEngine.GameObject patternGo = new UnityEngine.GameObject("pattern_" + index.ToString());
            patternGo.transform.parent = transform;
            RoadObjectPattern pattern = patternGo.AddComponent<RoadObjectPattern>();
            pattern.width = 10f;
            pattern.length = float.Parse(patternData["length"].ToString());
            int difficulty = int.Parse(patternData["difficulty"].ToString());
            System.Collections.ArrayList elements = patternData["elements"] as System.Collections.ArrayList;
            foreach (object elementObj in elements)
            {
                System.Collections.Hashtable elementData = (System.Collections.Hashtable)elementObj;
                // Elements with an empty type are skipped and create no GameObject.
                if (elementData["type"].ToString() == string.Empty)
                {
                    continue;
                }
                string typeName = elementData["type"].ToString();
                float chance = float.Parse(elementData["chance"].ToString());
                UnityEngine.GameObject elementGo = new UnityEngine.GameObject("element" + typeName);
                elementGo.transform.parent = patternGo.transform;
                RoadObjectPatternElement element = elementGo.AddComponent<RoadObjectPatternElement>();
                // Chance is scaled by 100, so 0.25 becomes a probability of 25.
                element.probability = chance * 100f;
                // Type names not handled by the switch keep this barrel default. The object is
                // then renamed after the chosen enum value.
                RoadObject.eRoadObjectType type = RoadObject.eRoadObjectType.barrel;
                switch (typeName)
                {
                    case "barrel":
                        type = RoadObject.eRoadObjectType.barrel;
                        break;
                    case "barrier":
                        type = RoadObject.eRoadObjectType.roadblock_brick;
                        break;
                    case "pu_ammo":
                        type = RoadObject.eRoadObjectType.powerup_ammo;
                        break;
                    case "pu_coin":
                        type = RoadObject.eRoadObjectType.powerup_coin;
                        break;
                    case "pu_fuel":
                        type = RoadObject.eRoadObjectType.powerup_fuel;
                        break;
                    case "pu_nitro":
                        type = RoadObject.eRoadObjectType.powerup_nitro;
                        break;
                    case "pu_armor":
                        type = RoadObject.eRoadObjectType.powerup_repairkit;
                        break;
                    case "bigcar":
                        type = RoadObject.eRoadObjectType.roadblock_bigcar;
                        break;
                    case "car":
                        type = RoadObject.eRoadObjectType.roadblock_car;
                        break;
                    case "explodingcar":
                        type = RoadObject.eRoadObjectType.roadblock_explodingcar;
                        break;
                    case "zombie":
                        type = RoadObject.eRoadObjectType.zombie_normal;
                        break;
                    case "zombie_jumper":
                        type = RoadObject.eRoadObjectType.zombie_striker;
                        break;
                    case "zombie_striker":
                        type = RoadObject.eRoadObjectType.zombie_striker;
                        break;
                }
                element.type = type;
                element.name = type.ToString();
                UnityEngine.Vector3 position;
                position.x = float.Parse(elementData["px"].ToString());
                position.y = float.Parse(elementData["py"].ToString());
                position.z = float.Parse(elementData["pz"].ToString());
                UnityEngine.Vector3 rotation;
                rotation.x = float.Parse(elementData["rx"].ToString());
                rotation.y = float.Parse(elementData["ry"].ToString());
                rotation.z = float.Parse(elementData["rz"].ToString());
                // Position and rotation are set in world space after parenting, so they do not
                // depend on the pattern object's transform.
                element.transform.position = position;
                element.transform.eulerAngles = rotation;
            }
            index++;
        }
    }
}


/// <summary>
/// Plain record of which tutorial to show and whether the game stops or time slows for it.
/// </summary>
public class IngameTutorial
{
    public IngameTutorial.eTutorialId ID;
    public bool NeedToStopGame;
    public bool SlowDownTimeScale;

    public IngameTutorial(IngameTutorial.eTutorialId tutorialId, bool needToStopGame, bool slowDownTimeScale)
    {
        ID = tutorialId;
        NeedToStopGame = needToStopGame;
        SlowDownTimeScale = slowDownTimeScale;
    }

    public enum eTutorialId
    {
        none = 0x0000_0000,
        selectControl_and_killZombies = 0x0000_0001,
        useWeapon = 0x0000_0002,
        beastmode = 0x0000_0003,
        beastmode2 = 0x0000_0004,
        jumper = 0x0000_0005,
        fatZombie = 0x0000_0006,
        combo = 0x0000_0007,
        turretMode = 0x0000_0008
    }
}
