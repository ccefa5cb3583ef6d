/// <summary>
/// Turns controller, keyboard, tilt and touch input into a fixed set of abstract buttons and one
/// steering value. The static constructor builds an ordered list of profiles. Each profile pairs
/// joystick name strings with a KeyCode table indexed by eControlButton. DetectController picks the
/// profile whose name matches a connected joystick, or falls back to the first entry, and raises
/// OnControllerConnected when the connected state changes. UpdateInput raises OnButtonPressed for
/// new key presses or stick directions, and GetCarInput blends tilt or touch steering with the
/// strongest horizontal stick axis. The lastKey and block fields carry state between UpdateInput
/// calls to suppress repeated events.
/// </summary>
public class ControlManager
{
    /// <summary>
    /// List order matters: DetectController scans it from the start and stops at the first name
    /// match, so earlier profiles win. Index 0 is the fallback profile.
    /// </summary>
    public static System.Collections.Generic.List<IControlProfile> profiles;
    public static System.Action<ControlManager.eControlButton> OnButtonPressed;
    public static System.Action<bool> OnControllerConnected;
    public static bool IsControllerConnected;
    private static IControlProfile currentProfile;
    public static System.Array controlsEnum;
    /// <summary>
    /// True while UpdateInput runs past its early return, including while OnButtonPressed handlers
    /// execute.
    /// </summary>
    public static bool ControlManagerUpdateInput;
    /// <summary>
    /// Last button raised, or the value -1, which matches no button. It starts as UP, so an UP key
    /// seen on the first UpdateInput call is not raised.
    /// </summary>
    private static ControlManager.eControlButton lastKey;
    /// <summary>
    /// Set when the previous UpdateInput call saw a stick past the threshold. This keeps a held
    /// stick from raising its direction again.
    /// </summary>
    private static bool block;
    private static float axisValue;
    /// <summary>
    /// Acceleration offset subtracted before smoothing. curAc holds the smoothed result between
    /// ControlTilt calls.
    /// </summary>
    private static UnityEngine.Vector3 zeroAc;
    private static UnityEngine.Vector3 curAc;
    private static float sensH;
    /// <summary>
    /// Time constant for tilt smoothing. ControlTilt uses deltaTime / smooth as its Lerp factor.
    /// </summary>
    private static float smooth;
    private static float GetAxisH;
    /// <summary>
    /// Reference screen width. ControlTouch2 scales its pixel thresholds by Screen.width /
    /// refWidth.
    /// </summary>
    private static float refWidth;

    static ControlManager()
    {
        IsControllerConnected = false;
        controlsEnum = System.Enum.GetValues(typeof(ControlManager.eControlButton));
        ControlManagerUpdateInput = false;
        lastKey = ControlManager.eControlButton.UP;
        block = false;
        axisValue = 0f;
        zeroAc = UnityEngine.Vector3.zero;
        curAc = UnityEngine.Vector3.zero;
        sensH = 5f;
        smooth = 0.05f;
        GetAxisH = 0f;
        refWidth = 1334f;
        profiles = new System.Collections.Generic.List<IControlProfile>();
        profiles.Add(new PAmazonGamepad());
        profiles.Add(new PAmazonRemote());
        profiles.Add(new PNexusPlayerGamepad());
        profiles.Add(new PNexusPlayerRemote());
        profiles.Add(new PMogaProAndroid());
        profiles.Add(new PAndroidTVGamepad());
        profiles.Add(new PAndroidTVRemote());
        profiles.Add(new PGenericAndroidGamepad());
        profiles.Add(new PNVidiaShieldController());
        profiles.Add(new PPlayStation3Android());
        profiles.Add(new PSamsungGP20());
        profiles.Add(new PPlayStation4Android());
        profiles.Add(new PXbox360Android());
        // Uses the fallback profile until DetectController finds a matching joystick.
        currentProfile = profiles[0];
    }

    public ControlManager()
    {
    }

    /// <summary>
    /// Profiles form the outer loop, so profile order, not joystick order, decides the match. If
    /// already connected, a match returns without raising the event again. When nothing matches
    /// after a connection, the handler receives false while IsControllerConnected still reads true,
    /// because the flag is cleared after the call.
    /// </summary>
    public static void DetectController()
    {
        string[] joystickNames = UnityEngine.Input.GetJoystickNames();
        foreach (IControlProfile profile in profiles)
        {
            foreach (string joystickName in joystickNames)
            {
                foreach (string controllerName in profile.controllerNames)
                {
                    if (controllerName == joystickName)
                    {
                        currentProfile = profile;
                        if (!IsControllerConnected)
                        {
                            IsControllerConnected = true;
                            if (OnControllerConnected != null)
                            {
                                OnControllerConnected(true);
                            }
                        }
                        return;
                    }
                }
            }
        }
        if (IsControllerConnected)
        {
            currentProfile = profiles[0];
            if (OnControllerConnected != null)
            {
                OnControllerConnected(false);
            }
            IsControllerConnected = false;
        }
    }

    /// <summary>
    /// Reads the mapped key for this button's index. With checkAxis, a button mapped to an arrow
    /// key also counts when AxisToKey reports that arrow. For example, LEFT mapped to LeftArrow
    /// with H1 at -0.7 returns true. Buttons mapped to joystick buttons never consult the axes.
    /// </summary>
    public static bool GetButton(ControlManager.eControlButton key, bool checkAxis = false)
    {
        UnityEngine.KeyCode mapped = currentProfile.mapping[(int)key];
        if (UnityEngine.Input.GetKey(mapped))
        {
            return true;
        }
        if (!checkAxis)
        {
            return false;
        }
        if (mapped == UnityEngine.KeyCode.LeftArrow || mapped == UnityEngine.KeyCode.RightArrow || mapped == UnityEngine.KeyCode.UpArrow || mapped == UnityEngine.KeyCode.DownArrow)
        {
            System.Nullable<UnityEngine.KeyCode> axisKey = AxisToKey();
            return axisKey.HasValue && axisKey.Value == mapped;
        }
        return false;
    }

    public static void UpdateInput()
    {
        // Without a controller, input is handled only in the editor or when Escape goes down on
        // Android. In the Escape case lastKey is cleared first, so the Escape mapping can be
        // raised even if it was the last key.
        if (!IsControllerConnected && UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android && UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
        {
            lastKey = (ControlManager.eControlButton)(-1);
        }
        else if (!IsControllerConnected && !UnityEngine.Application.isEditor)
        {
            return;
        }
        ControlManagerUpdateInput = true;
        bool pressed = false;
        // Indexes 0 through 8 cover every button below MAX. The first newly pressed key that
        // differs from lastKey is raised, and the method returns early, so axis handling and the
        // block update are skipped for this call.
        for (int i = 0; i < 9; i++)
        {
            if (UnityEngine.Input.GetKeyDown(currentProfile.mapping[i]))
            {
                pressed = true;
                // A key equal to lastKey is not raised again. lastKey matches no button after
                // any call with no input.
                if (OnButtonPressed != null && (int)lastKey != i)
                {
                    lastKey = (ControlManager.eControlButton)i;
                    OnButtonPressed(lastKey);
                    ControlManagerUpdateInput = false;
                    return;
                }
            }
        }
        // Evaluated even when block is set, so block can be refreshed below.
        System.Nullable<UnityEngine.KeyCode> axisKey = AxisToKey();
        // A stick direction is raised once. All six axes must return within ±0.5 before another
        // direction can fire.
        if (!block && OnButtonPressed != null)
        {
            if (axisKey == UnityEngine.KeyCode.LeftArrow && lastKey != ControlManager.eControlButton.LEFT)
            {
                pressed = true;
                lastKey = ControlManager.eControlButton.LEFT;
                OnButtonPressed(ControlManager.eControlButton.LEFT);
            }
            else if (axisKey == UnityEngine.KeyCode.RightArrow && lastKey != ControlManager.eControlButton.RIGHT)
            {
                pressed = true;
                lastKey = ControlManager.eControlButton.RIGHT;
                OnButtonPressed(ControlManager.eControlButton.RIGHT);
            }
            else if (axisKey == UnityEngine.KeyCode.UpArrow && lastKey != ControlManager.eControlButton.UP)
            {
                pressed = true;
                lastKey = ControlManager.eControlButton.UP;
                OnButtonPressed(ControlManager.eControlButton.UP);
            }
            else if (axisKey == UnityEngine.KeyCode.DownArrow && lastKey != ControlManager.eControlButton.DOWN)
            {
                pressed = true;
                lastKey = ControlManager.eControlButton.DOWN;
                OnButtonPressed(ControlManager.eControlButton.DOWN);
            }
        }
        block = axisKey.HasValue;
        // Nothing went down this call, so lastKey is cleared and the next press of any button is
        // raised.
        if (!pressed)
        {
            lastKey = (ControlManager.eControlButton)(-1);
        }
        ControlManagerUpdateInput = false;
    }

    /// <summary>
    /// Horizontal axes H1 to H3 are checked before V1 to V3, and the first one beyond ±0.5 wins.
    /// For example, H2 = 0.6 with V1 = -0.9 yields RightArrow. A positive vertical value means Up.
    /// Returns null when every axis stays within [-0.5, 0.5].
    /// </summary>
    private static System.Nullable<UnityEngine.KeyCode> AxisToKey()
    {
        string[] horizontalAxes = new string[] { "H1", "H2", "H3" };
        foreach (string axis in horizontalAxes)
        {
            axisValue = UnityEngine.Input.GetAxis(axis);
            if (axisValue < -0.5f)
            {
                return UnityEngine.KeyCode.LeftArrow;
            }
            if (axisValue > 0.5f)
            {
                return UnityEngine.KeyCode.RightArrow;
            }
        }
        string[] verticalAxes = new string[] { "V1", "V2", "V3" };
        foreach (string axis in verticalAxes)
        {
            axisValue = UnityEngine.Input.GetAxis(axis);
            if (axisValue < -0.5f)
            {
                return UnityEngine.KeyCode.DownArrow;
            }
            if (axisValue > 0.5f)
            {
                return UnityEngine.KeyCode.UpArrow;
            }
        }
        return null;
    }

    private static float ControlTilt()
    {
        // At deltaTime 0.0167 the factor is about 0.33 per call. Frames longer than smooth push
        // the factor above 1, which Lerp clamps, so the value jumps straight to the target.
        curAc = UnityEngine.Vector3.Lerp(curAc, UnityEngine.Input.acceleration - zeroAc, UnityEngine.Time.deltaTime / smooth);
        // Gain of 5, then clamped: x = 0.1 gives 0.5, and x = 0.3 gives 1.
        GetAxisH = UnityEngine.Mathf.Clamp(curAc.x * sensH, -1f, 1f);
        return GetAxisH;
    }

    /// <summary>
    /// Uses only the first touch. The left half of the screen gives -1, the right half gives +1,
    /// and exactly the center gives 0.
    /// </summary>
    private static float ControlTouch()
    {
        if (UnityEngine.Input.touchCount <= 0)
        {
            return 0f;
        }
        float x = UnityEngine.Input.GetTouch(0).position.x;
        if (x < UnityEngine.Screen.width * 0.5f)
        {
            return -1f;
        }
        if (x > UnityEngine.Screen.width * 0.5f)
        {
            return 1f;
        }
        return 0f;
    }

    private static float ControlTouch2()
    {
        if (UnityEngine.Input.touchCount <= 0)
        {
            return 0f;
        }
        // With Screen.width 2668 the scale is 2. Then x < 440 gives -1, 440 < x < 1000 gives +1,
        // and x = 440 or x ≥ 1000 gives 0.
        float scale = UnityEngine.Screen.width / refWidth;
        float x = UnityEngine.Input.GetTouch(0).position.x;
        if (x < 220f * scale)
        {
            return -1f;
        }
        if (x > 220f * scale && x < 500f * scale)
        {
            return 1f;
        }
        return 0f;
    }

    /// <summary>
    /// Chooses tilt, touch or ControlTouch2 from User.Control, and returns that value directly when
    /// no controller is connected.
    /// </summary>
    public static float GetCarInput()
    {
        float touchValue;
        if (User.Control == eControl.tilt)
        {
            touchValue = ControlTilt();
        }
        else if (User.Control == eControl.touch)
        {
            touchValue = ControlTouch();
        }
        else
        {
            touchValue = ControlTouch2();
        }
        if (!IsControllerConnected)
        {
            return touchValue;
        }
        float axis;
        float h1 = UnityEngine.Input.GetAxis("H1");
        float h2 = UnityEngine.Input.GetAxis("H2");
        float h3 = UnityEngine.Input.GetAxis("H3");
        // Picks the horizontal axis with the largest magnitude. Ties favor H1, then H2.
        if (UnityEngine.Mathf.Abs(h1) >= UnityEngine.Mathf.Abs(h2))
        {
            axis = UnityEngine.Mathf.Abs(h1) >= UnityEngine.Mathf.Abs(h3) ? h1 : h3;
        }
        else
        {
            axis = UnityEngine.Mathf.Abs(h2) >= UnityEngine.Mathf.Abs(h3) ? h2 : h3;
        }
        // Inside the 0.1 dead zone, the mapped LEFT or RIGHT keys give full -1 or 1, and LEFT is
        // checked first.
        if (UnityEngine.Mathf.Abs(axis) < 0.1f)
        {
            if (GetButton(ControlManager.eControlButton.LEFT, false))
            {
                return -1f;
            }
            if (GetButton(ControlManager.eControlButton.RIGHT, false))
            {
                return 1f;
            }
        }
        // The larger magnitude wins, and ties go to the touch value. For example, stick 0.4
        // against tilt -0.7 gives -0.7.
        return UnityEngine.Mathf.Abs(axis) > UnityEngine.Mathf.Abs(touchValue) ? axis : touchValue;
    }

    /// <summary>
    /// Values 0 to 8 index the profiles' mapping arrays. MAX equals the button count and is not
    /// itself a button.
    /// </summary>
    public enum eControlButton
    {
        OK = 0x0000_0000,
        BACK = 0x0000_0001,
        LEFT = 0x0000_0002,
        RIGHT = 0x0000_0003,
        UP = 0x0000_0004,
        DOWN = 0x0000_0005,
        NITRO = 0x0000_0006,
        FIRE = 0x0000_0007,
        PAUSE = 0x0000_0008,
        MAX = 0x0000_0009
    }
}


/// <summary>
/// Base profile with a default name and a keyboard mapping. Mapping arrays must hold at least nine
/// entries in eControlButton order, because UpdateInput reads indexes 0 through 8 and GetButton
/// reads by enum value. In this default, BACK and PAUSE share Escape.
/// </summary>
public abstract class IControlProfile
{
    public string[] controllerNames = new string[] { "default" };
    public UnityEngine.KeyCode[] mapping = new UnityEngine.KeyCode[]
    {
        UnityEngine.KeyCode.Space,
        UnityEngine.KeyCode.Escape,
        UnityEngine.KeyCode.LeftArrow,
        UnityEngine.KeyCode.RightArrow,
        UnityEngine.KeyCode.UpArrow,
        UnityEngine.KeyCode.DownArrow,
        UnityEngine.KeyCode.LeftControl,
        UnityEngine.KeyCode.RightControl,
        UnityEngine.KeyCode.Escape
    };

    protected IControlProfile()
    {
    }
}


/// <summary>
/// Profile matched by exact equality with its single joystick name. OK and NITRO share one button,
/// as do FIRE and PAUSE. UpdateInput raises the lower index first and reaches the higher one only
/// when the lower equals lastKey.
/// </summary>
public class PAmazonGamepad : IControlProfile
{
    public PAmazonGamepad()
    {
        controllerNames = new string[] { "Amazon Fire Game Controller" };
        mapping = new UnityEngine.KeyCode[]
        {
            UnityEngine.KeyCode.JoystickButton0,
            UnityEngine.KeyCode.Escape,
            UnityEngine.KeyCode.JoystickButton4,
            UnityEngine.KeyCode.JoystickButton5,
            UnityEngine.KeyCode.UpArrow,
            UnityEngine.KeyCode.DownArrow,
            UnityEngine.KeyCode.JoystickButton0,
            UnityEngine.KeyCode.JoystickButton1,
            UnityEngine.KeyCode.JoystickButton1
        };
    }
}
