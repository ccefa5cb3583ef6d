/*
 * Base behaviour for a screen or popup that is shown and hidden through coroutines, with
 * subclasses overriding PrepareShowAnim, PlayShowAnim and PlayHideAnim to animate. On first use
 * the panel is wrapped in a holder object parented under GUI_2D. Each popup that Show displays
 * moves the shared static actualZ down by 30 and places its holder at that depth, and Hide or
 * HideImmediate gives the 30 back, so the panel whose holder sits exactly at actualZ counts as the
 * top one. Escape runs OnCloseAction only for that top, shown panel while the tutorial id is zero.
 * OnReactivate and OnPutBackground restart and stop the highlight buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUI_Base : MonoBehaviour
{
    public bool isOnlyOnePopup = false;
    [HideInInspector] public bool isShown = false;
    [HideInInspector] public bool inputEnabled = true;
    public bool isPopup = true;
    Transform holder;
    /// <summary>
    /// Depth of the topmost popup, shared by every GUI_Base. It starts at 0 and goes to -30, -60
    /// and so on as popups stack, which is why HasPopup reads any nonzero value as an open popup.
    /// </summary>
    static public float actualZ = 0;
    [Space(20)] public bool NeedPopupBG = true;
    public bool ForceShowPopupBG = false;
    public bool ForceHidePopupBG = false;
    [Space(20)] public bool NeedFullScreenBG = false;
    public bool ForceShowFullscreenBG = false;
    public bool ForceHideFullscreenBG = false;
    public dOnIEnumerator OnCloseAction;
    public dOnIEnumerator OnCustomAction;
    public List<GUI_Button_Highlight> highlight_buttons = new List<GUI_Button_Highlight>();

    /// <summary>
    /// Local position Show resets the panel to. Depth comes from the holder, not from this value.
    /// </summary>
    protected Vector3 starterLocalPosition = Vector3.zero;
    /// <summary>
    /// When true, Show skips both the one-frame wait and PlayShowAnim.
    /// </summary>
    protected bool instantShow = false;
    /// <summary>
    /// Set as soon as Hide starts animating, so a second Hide during the animation only deactivates
    /// the object and does not give back the depth a second time.
    /// </summary>
    private bool isHided = false;

    public delegate IEnumerator dOnIEnumerator();

    protected virtual void Start()
    {
        CreateHolder();
    }

    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Comparing the holder's z with actualZ limits the close action to the top popup. With
            // two popups open, only the one at -60 reacts.
            if (holder.position.z == actualZ && (int)User.ActualTutorialId == 0 && OnCloseAction != null && isShown)
            {
                // Started on GUI_2D's instance, so the coroutine is tied to that object rather
                // than to this panel, which Hide deactivates.
                GUI_2D.Instance.StartCoroutine(OnCloseAction());
            }
        }
    }

    public virtual IEnumerator Show(params object[] values)
    {
        // A destroyed component compares equal to null through Unity's overloaded operator, so
        // Show on a destroyed panel stops here.
        if (this == null)
            yield break;

        CreateHolder();

        // A repeated Show leaves actualZ alone, keeping the depth count matched to the Hide calls.
        if (isShown)
        {
            Debug.Log("isShown!!!!!!");
            yield break;
        }
        gameObject.SetActive(true);
        PrepareShowAnim();

        // yield return 0 waits one frame. PrepareShowAnim has already run on the active object
        // before this wait.
        if (!instantShow)
            yield return 0;

        isShown = true;
        isHided = false;
        if (isPopup)
        {
            // Example: with one popup already at -30, this popup moves to -60 and becomes the top
            // for the Escape check.
            actualZ -= 30;

            if (holder != null)
            {
                Vector3 pos = holder.position;
                pos.z = actualZ;
                holder.position = pos;
            }


            if (NeedFullScreenBG || NeedPopupBG)
            {
                GUI_2D.Instance.MoveTopBarToBack();
            }
        }

        transform.localPosition = starterLocalPosition;
        if (!instantShow)
        {
            yield return GUI_2D.Instance.StartCoroutine(PlayShowAnim());
        }
        inputEnabled = true;
    }

    public virtual IEnumerator Hide()
    {
        Debug.Log("HIDE - " + gameObject.name);
        // When the panel is already hidden or in the middle of hiding, it is only deactivated and
        // actualZ is not touched.
        if (!isShown || isHided)
        {
            gameObject.SetActive(false);
            yield break;
        }

        gameObject.SetActive(true);
        inputEnabled = false;
        isHided = true;
        if (isPopup)
        {
            // The 30 taken in Show is returned before the animation, so during the hide HasPopup
            // and the Escape check already see the panel underneath as the top.
            actualZ += 30;
            SoundManager.Instance.TransitionSnapShot(SoundManager.Instance.audioSnapshot_base, 1.0f);
        }

        yield return GUI_2D.Instance.StartCoroutine(PlayHideAnim());
        if (isPopup)
        {
            if (NeedFullScreenBG || NeedPopupBG)
            {
                GUI_2D.Instance.BringTopBarToFront();
            }
        }

        // The panel may be destroyed while the hide animation runs. Unity's null check then skips
        // SetActive.
        if (this != null && this.gameObject != null)
            gameObject.SetActive(false);
        isShown = false;
    }

    public virtual void HideImmediate()
    {
        if (isPopup)
        {
            // Gives back the depth and clears isShown with no animation, no top-bar change and no
            // deactivation.
            actualZ += 30;
        }
        isShown = false;
    }

    public virtual void PrepareShowAnim()
    { }

    public virtual IEnumerator PlayShowAnim()
    {
        yield return 0;
    }

    public virtual IEnumerator PlayHideAnim()
    {
        yield return 0;
    }

    public virtual void OnGUILayoutChanged()
    { }

    protected virtual void OnDestroy()
    {

        // The holder is a separate object made by CreateHolder, so it has to be destroyed together
        // with the panel.
        if (holder != null)
        {
            Destroy(holder.gameObject);
            holder = null;
        }
    }

    public static bool HasPopup()
    {
        // True while any popup has taken depth and not yet given it back.
        return actualZ != 0 ? true : false;
    }

    private void CreateHolder()
    {
        // Runs once per panel. The panel is reparented under a new "_container" object, which sits
        // at the origin under GUI_2D.
        if (holder == null && this != null)
        {
            holder = new GameObject(gameObject.name + "_container").transform;
            holder.parent = GUI_2D.Instance.transform;
            this.transform.parent = holder;
            holder.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    public virtual void OnReactivate()
    {
        if (isPopup)
        {
            if (NeedFullScreenBG || NeedPopupBG)
            {
                GUI_2D.Instance.MoveTopBarToBack();
            }
        }

        for (int i = 0; i < highlight_buttons.Count; i++)
        {
            if (highlight_buttons[i] != null)
                highlight_buttons[i].Play();
        }

        // The top bar is set to true in a mission level, while a GUI_Store exists, or while a
        // GUI_Inventory exists that shows only currency.
        if (GUI_2D.Instance.guiTopBar != null)
            GUI_2D.Instance.guiTopBar.Set(CGame.Level == eLevel.Mission || GUI_2D.Instance.Get<GUI_Store>() != null || (GUI_2D.Instance.Get<GUI_Inventory>() != null && GUI_2D.Instance.Get<GUI_Inventory>().IsOnlyCurrencyVisible));
    }

    /// <summary>
    /// Counterpart of OnReactivate: it stops the highlights that OnReactivate plays.
    /// </summary>
    public virtual void OnPutBackground()
    {
        for (int i = 0; i < highlight_buttons.Count; i++)
        {
            if (highlight_buttons[i] != null)
                highlight_buttons[i].Stop();
        }
    }
}
