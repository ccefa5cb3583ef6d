/*
 * Manages one forge slot, tied to a timer type and to slot index idx in User.IsForgeEnabled. A
 * slot is locked when forging is not enabled for idx, empty when enabled with no saved timer, and
 * in progress when enabled with a timer. Refresh reads the timer and the conversion data that
 * started it and sets those three views. OnUpdate handles taps on the speed-up, video and unlock
 * buttons and, while a timer exists, redraws the countdown, progress bar and gold price every
 * frame. Speed-ups cost gold, or nothing when the timer is flagged free, or a rewarded video;
 * unlocking costs gold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_InventoryForgeSlot : MonoBehaviour
{
    public eTimerType type;
    public GameObject goForgeInProgress;
    public GameObject goEmpty;
    public GameObject goLocked;
    
    public Transform btnSpeedUpGold, btnSpeedUpFree;


    public Transform btnSpeedUpVideo;


    [Header("Lock")]
    public Transform btnUnlockSlot;
    public TextMesh lblLockGoldPrice;

    [Header("Forge Timer")]
    public ZZSprite zzTokenFrom;
    public ZZSprite zzTokenTo;
    public TextMesh lblForgeTokenCount;
    public TextMesh lblForgeTokenCountTo;
    public TextMesh lbl_timer_gold_price;
    public TextMesh lbl_timer_video_time;
    public TextMesh lbl_timer_time;
    public Progressbar timer_pb;
    public MeshRenderer timer_pb_renderer;


    private TimerSaveData timerSaveData;
    private GameDatas.IAP_Data data;
    /// <summary>
    /// idx must be set to a valid index before Refresh or IsAvailable, since both index
    /// User.IsForgeEnabled with it.
    /// </summary>
    public int idx = -1;

    public void Refresh()
    {
        // The cached timer drives IsAvailable, the speed-up handlers and the per-frame display
        // until the next Refresh.
        timerSaveData = User.GetTimerSaveData(type);
        goForgeInProgress.SetActive(timerSaveData != null && User.IsForgeEnabled[idx]);
        goEmpty.SetActive(timerSaveData == null && User.IsForgeEnabled[idx]);
        goLocked.SetActive(!User.IsForgeEnabled[idx]);

        data = null;

        if (timerSaveData != null)
        {
            // The timer's id is cast to eIAP to find the conversion purchase that started it.
            data = GameDatas.GetIAPData((eIAP)timerSaveData.id);
            lbl_timer_time.SetText(Util.GetFormattedTime3((int)timerSaveData.GetRechargeCountdown()));
            // The video speed-up time is divided by 60 and truncated to whole minutes; for
            // example, 450 seconds shows as 7.
            lbl_timer_video_time.SetText(string.Format(Localization.Localize("TIMER_video_title_2"), (int)(GameDatas.GetVideoSpeedUpTime(timerSaveData.type) / 60f)));
            btnSpeedUpFree.gameObject.SetActive(timerSaveData.isFree);
            btnSpeedUpGold.gameObject.SetActive(!timerSaveData.isFree);
         }

        zzTokenFrom.gameObject.SetActive(data != null && data.TokenConvert != null);
        zzTokenTo.gameObject.SetActive(data != null && data.TokenConvert != null);

        if (data != null && data.TokenConvert != null)
        {
            zzTokenFrom.Set(CGame.Instance.storage.GetRewardIcon(data.TokenConvert.rtFrom));
            zzTokenTo.Set(CGame.Instance.storage.GetRewardIcon(data.TokenConvert.rtTo));
            // The count shown is the smaller of the conversion size and tokens owned; for example,
            // convertCount 10 with 6 owned shows "x6".
            lblForgeTokenCount.SetText(string.Format("x{0}", Mathf.Min(data.TokenConvert.convertCount, User.Params[data.TokenConvert.rtFrom])));

        }

        lblLockGoldPrice.SetText(Util.FormatCash(GameDatas.GetForgeUnlockGoldPrice(idx)));

    }

    public bool IsAvailable()
    {
        // Reflects the state from the last Refresh, not the live timer list.
        return timerSaveData == null && User.IsForgeEnabled[idx];
    }

    public void SetFreeTimer()
    {
        // Requires a loaded timer. Only the buttons are switched here, with no full Refresh.
        timerSaveData.isFree = true;

        btnSpeedUpFree.gameObject.SetActive(timerSaveData.isFree);
        btnSpeedUpGold.gameObject.SetActive(!timerSaveData.isFree);
    }

    public void OnUpdate(bool inputEnabled)
    {
        if (inputEnabled)
        {
            if (GUI_2D.Instance.tappedObject == btnSpeedUpGold)
            {
                GUI_2D.Instance.StartCoroutine(OnSpeedUpGold());
            }
            else if (GUI_2D.Instance.tappedObject == btnSpeedUpFree)
            {
                // The free button runs the same coroutine; the price works out to 0 because isFree
                // is set.
                GUI_2D.Instance.StartCoroutine(OnSpeedUpGold());
            }
            else if (GUI_2D.Instance.tappedObject == btnSpeedUpVideo)
            {
                GUI_2D.Instance.StartCoroutine(OnSpeedUpVideo());
            }
            else if (GUI_2D.Instance.tappedObject == btnUnlockSlot)
            {
                GUI_2D.Instance.StartCoroutine(OnUnlockSlot());
            }
        }

        // While ForceForbidUpdateTimers is set, the labels and bar stay frozen.
        if (timerSaveData != null && !User.ForceForbidUpdateTimers)
        {
            lbl_timer_time.SetText(Util.GetFormattedTime3((int)timerSaveData.GetRechargeCountdown()));

            // This gives the fraction of time still remaining. For example, 300 of 1200 seconds
            // left gives 0.25, so the bar shrinks as the timer runs. The bar value is clamped, but
            // the texture scale uses the raw fraction.
            float progress = (float)timerSaveData.GetRechargeCountdown() / timerSaveData.maxTime;
            timer_pb.SetProgress(Mathf.Clamp01(progress));
            timer_pb_renderer.material.mainTextureScale = new Vector2(progress, 1f);

            // The gold price is recomputed every frame from the remaining time, so it falls as the
            // timer runs.
            lbl_timer_gold_price.SetText(Util.FormatCash(TimerManager.GetEarlyGoldByTime((float)timerSaveData.GetRechargeCountdown(), timerSaveData.maxTime, GameDatas.GetSpeedUpMultiplier(timerSaveData.type))));
        }
    }

    IEnumerator OnSpeedUpGold()
    {
        if (timerSaveData != null)
        {
            // The same formula as the displayed price, so the charge matches the label from the
            // same moment.
            int price = timerSaveData.isFree ? 0 : TimerManager.GetEarlyGoldByTime((float)timerSaveData.GetRechargeCountdown(), timerSaveData.maxTime, GameDatas.GetSpeedUpMultiplier(timerSaveData.type));
            if (User.Params[RewardType.gold] >= price)
            {
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Buy_01);

                User.Params[RewardType.gold] -= price;
                User.OnParamChanged();

                // Speeding up by the full maxTime is enough to finish any remaining countdown.
                User.SpeedUpTimer(timerSaveData,(int)timerSaveData.maxTime);
                GUI_2D.Instance.RefreshMap();

                Dictionary<string, object> paramaters = new Dictionary<string, object>() {
                            { "Type", timerSaveData.type.ToString() },
                            { "Tier", ((int)User.LastSelectedTier).ToString() },
                            { "UserLevel", User.LastSelectedLevelId.ToString() } };
   
                PluginManager.analytics.TrackEvent(eEvent.TimerFinish, paramaters);

                paramaters = new Dictionary<string, object>() {
                            { "Placement", "ForgeTimerFinish" },
                            { "Tier", ((int)User.LastSelectedTier).ToString() },
                            { "UserLevel", User.LastSelectedLevelId.ToString() },
                            { "Gold", price },
                            { "ConvertTo", data.TokenConvert.rtTo.ToString() },
                            { "ConvertFrom", data.TokenConvert.rtFrom.ToString() } };

                PluginManager.analytics.TrackEvent(eEvent.SpendGold, paramaters);
                
            }
            else
            {
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
                // The popup gets the shortfall and this coroutine as its callback. For example, a
                // price of 50 with 30 gold asks for 20.
                GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_NotEnoughPopup>(OnSpeedUpGold, RewardType.gold, price - User.Params[RewardType.gold]));
            }
        }

        yield return 0;
    }

    IEnumerator OnSpeedUpVideo()
    {
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

        if (PluginManager.ads.HasCachedRewardedVideo())
        {
            // The callback is stored before the video starts, so a finished video speeds up this
            // slot's timer.
            CGame.LastVideoAction = OnTimerVideoEnded;
            PluginManager.ads.ShowRewardedVideo();

            Dictionary<string, object> paramaters = new Dictionary<string, object>() {
                            { "Placement", "ForgeTimer" },
                            { "LevelID", User.LastSelectedLevelId },
                            { "Tier",  (int)User.LastSelectedTier} };

            PluginManager.analytics.TrackEvent(eEvent.RewardedVideo, paramaters);

        }
        else
        {
            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowVideoWarning());
        }
    }

    IEnumerator OnTimerVideoEnded()
    {
        // The timer is shortened by the video speed-up time, and the start-game screen, when
        // present, and the map are refreshed.
        bool isCompleted = User.SpeedUpTimer(timerSaveData, (int)GameDatas.GetVideoSpeedUpTime(timerSaveData.type));

        if (GUI_2D.Instance.Get<GUI_StartGame>() != null)
            GUI_2D.Instance.Get<GUI_StartGame>().Refresh();
        
            GUI_2D.Instance.RefreshMap();

        yield return 0;
    }

    IEnumerator OnUnlockSlot()
    {
        // Unlocking only applies to a locked slot. On success, the slot is enabled, gold is
        // deducted, a save is flagged, and Refresh switches the slot to its empty view.
        if (!User.IsForgeEnabled[idx])
        {
            int gold = GameDatas.GetForgeUnlockGoldPrice(idx);
            if (User.Params[RewardType.gold] >= gold)
            {
                User.IsForgeEnabled[idx] = true;
                User.Params[RewardType.gold] -= gold;
                User.OnParamChanged();
                CGame.needToSaveUserData = true;

                Refresh();
            }
            else
            {
                // The popup is given the missing gold amount, and the coroutine waits for it.
                yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_NotEnoughPopup>(RewardType.gold, gold - User.Params[RewardType.gold]));
            }
        }
    }
}
