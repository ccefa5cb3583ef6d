/*
 * Shows the popup for one forge slot, which converts one token reward type into another. Show
 * takes an IAP_Data and a slot index, maps the slot to a timer type, shows the available or locked
 * panel and fills the labels. It also works out the gold price for finishing at once. Update sends
 * taps to coroutines: a coin start (free during the forge tutorial) adds a timer lasting the
 * conversion time, an instant finish spends gold and adds a zero-length timer, and "get more"
 * opens the store. The handlers read timerType, isFree and instantGold, so Show must run before
 * any tap is handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static GameDatas;
using UnityEngine;

public class GUI_ForgeStart : GUI_Base
{
    public GameObject go_anim;

    public Transform	btn_close;
    public Transform	btn_forge_start;
	public Transform	btn_forge_start_free;
    public Transform btn_forge_instant;
    public Transform btn_get_more;

    public GameObject goForgeAvailable;
	public GameObject goForgeLocked;

    public ZZSprite zzTokenFrom;
    public ZZSprite zzTokenTo;

    public TextMesh lblForgeTokenCount;
    public TextMesh lblForgeTokenCountTo;
    public TextMesh lblForgeCoin;
    public TextMesh lblForgeCoinTime;
    public TextMesh lblForgeGold;
    public TextMesh lblNotEnoughTokenDesc;

    public IAP_Data data;

    eTimerType timerType;
    bool isFree;
    int instantGold;
    int slotIdx = -1;


    public override IEnumerator Show(params object[] values)
    {
        gameObject.SetActive(true);

        OnCloseAction = OnClose;

        // values must hold at least two entries, with a boxed int at index 1, or the casts and
        // indexing throw; values[0] may be null, and later steps check for that.
        data = (IAP_Data)values[0];

        slotIdx = (int)values[1];

        // A slot index outside 0 to 2 leaves timerType at whatever value it already had.
        switch(slotIdx)
        {
            case 0:
                timerType = eTimerType.forge;
                break;
            case 1:
                timerType = eTimerType.forge2;
                break;
            case 2:
                timerType = eTimerType.forge3;
                break;
        }

		// False whenever data or its TokenConvert is null, so the locked panel is shown in that
		// case.
		bool hasResources = data != null && data.TokenConvert != null && User.HasEnoughTokenToConvert(data.TokenConvert.rtFrom, data.TokenConvert.convertCount);
        goForgeAvailable.SetActive(hasResources);
        goForgeLocked.SetActive(!hasResources);

        zzTokenFrom.gameObject.SetActive(data != null && data.TokenConvert !=null);
        zzTokenTo.gameObject.SetActive(data != null && data.TokenConvert !=null);

		// These are reset on every Show so that a free state or price from an earlier showing does
		// not carry over.
		instantGold = 0;
		isFree = false;

        if (data != null && data.TokenConvert !=null)
        {
            lblNotEnoughTokenDesc.SetText(string.Format(Localization.Localize("STORE_token_not_enough_desc"), data.TokenConvert.convertCount),eFont.Font1);

			zzTokenFrom.Set(CGame.Instance.storage.GetRewardIcon(data.TokenConvert.rtFrom, true));
			zzTokenTo.Set(CGame.Instance.storage.GetRewardIcon(data.TokenConvert.rtTo, true));

			// The full conversion time is passed as both time arguments together with the slot's
			// speed-up multiplier, and the result is doubled; for example, a returned 15 becomes a
			// price of 30 gold.
			instantGold = TimerManager.GetEarlyGoldByTime(data.TokenConvert.timer, data.TokenConvert.timer, GameDatas.GetSpeedUpMultiplier(timerType))*2;

			// Shows owned versus required, such as "3/10".
			lblForgeTokenCount.SetText(User.Params[data.TokenConvert.rtFrom]+"/"+data.TokenConvert.convertCount,eFont.Font1);
            lblForgeCoin.SetText(Util.FormatCash(data.TokenConvert.Price), eFont.Font1);
            lblForgeGold.SetText(Util.FormatCash(instantGold), eFont.Font1);

            lblForgeCoinTime.SetText(Util.GetFormattedTime3(data.TokenConvert.timer), eFont.Font1);
        }        

        // The free start is offered only while the forge tutorial is the active tutorial.
        if (User.ActualTutorialId == MenuTutorial.eID.forge)
        {
            SetFree();
        }

        // Repeats what SetFree does so that the paid button is shown in the non-free case too.
        btn_forge_start_free.gameObject.SetActive(isFree);
        btn_forge_start.gameObject.SetActive(!isFree);

        //Invoke start animation
        yield return GUI_2D.Instance.StartCoroutine(base.Show());
		
        // Tutorial step 5 is requested only after the show animation has finished.
        MenuTutorial.Show(MenuTutorial.eID.forge, 5);
      
        // Keeps the coroutine alive until the popup is hidden, so a caller yielding on Show waits
        // for it to close.
        while (isShown)
            yield return 0;
    }

    protected override void Update()
    {
        base.Update();

        // Taps are ignored while input is disabled, and at most one button is handled per frame.
        if (GUI_2D.Instance.tappedObject != null && inputEnabled)
        {
            if (GUI_2D.Instance.tappedObject == btn_close)
            {
                GUI_2D.Instance.StartCoroutine(OnCloseAction());

            }
            else if (GUI_2D.Instance.tappedObject == btn_forge_start)
            {
                GUI_2D.Instance.StartCoroutine(OnForgeStart());
            }
			else if (GUI_2D.Instance.tappedObject == btn_forge_start_free)
			{
				// The free button uses the same handler, because OnForgeStart reads the price from
				// isFree.
				GUI_2D.Instance.StartCoroutine(OnForgeStart());
			}
            else if (GUI_2D.Instance.tappedObject == btn_forge_instant)
            {
                GUI_2D.Instance.StartCoroutine(OnForgeInstantFinish());
            }
            else if (GUI_2D.Instance.tappedObject == btn_get_more)
            {
                GUI_2D.Instance.StartCoroutine(OnGetMore());
            }
        }
    }

    /// <summary>
    /// Sets this forge item as "Free", which will end up with a slightly different UI being shown.
    /// </summary>
    public void SetFree()
    {
        isFree = true;
        btn_forge_start_free.gameObject.SetActive(isFree);
        btn_forge_start.gameObject.SetActive(!isFree);
    }

    /// <summary>
    /// Prepares the forge UI for the show animation.
    /// </summary>
    public override void PrepareShowAnim()
    {
        GUIAnimation.PrepareAnimation(go_anim);
    }

    /// <summary>
    /// Plays the animation which shows the forge UI.
    /// </summary>
    public override IEnumerator PlayShowAnim()
    {
        yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShowAnim_TOP(go_anim));
    }

    /// <summary>
    /// Plays the animation which hides the forge UI.
    /// </summary>
    public override IEnumerator PlayHideAnim()
    {
        yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayHideAnim_TOP(go_anim));
    }


    public IEnumerator OnClose()
    {
        // Closes the menu highlight first, then plays this popup's hide animation.
        yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());
        yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_ForgeStart>());
        yield break;
    }

    public IEnumerator OnCloseInstant()
    {
        yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_MenuHighlight>());
        // Same as OnClose, except this popup is removed at once with no hide animation.
        GUI_2D.Instance.CloseImmediate<GUI_ForgeStart>();
        yield break;
    }


    public IEnumerator OnForgeStart()
	{
		if (data != null && data.TokenConvert != null)
		{
			// A free start costs 0 coins, so the balance check below passes for any non-negative
			// balance.
			int price = isFree ? 0 : data.TokenConvert.Price;
			if (User.Params[RewardType.coin] >= price)
			{
				// If StartConvertToken returns false, nothing else happens and the popup stays
				// open.
				if (User.StartConvertToken(data.id, price))
				{
					// The timer ends the conversion time from now in local ticks; a 600-second
					// timer ends ten minutes from now.
					TimerSaveData tsd = new TimerSaveData(timerType, (int)data.id, 0, data.TokenConvert.timer, DateTime.Now.AddSeconds(data.TokenConvert.timer).Ticks, true, 0);
					User.AddTimer(tsd, true);

					SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_Forge_01);

					//refresh inventory
					if (GUI_2D.Instance.Get<GUI_Inventory>()!=null)
					{
						GUI_2D.Instance.Get<GUI_Inventory>().ShowSubMenu(0);
                		GUI_2D.Instance.Get<GUI_Inventory>().Refresh();
					}

					// The analytics event is sent only after the popup has closed.
					yield return GUI_2D.Instance.StartCoroutine(OnClose());

					Dictionary<string, object> a_data = new Dictionary<string, object>
					{
						{ "LevelID", User.LastSelectedLevelId },
						{ "Tier", User.LastSelectedTier },
						{ "ConvertTo", data.TokenConvert.rtTo },
						{ "ConvertFrom", data.TokenConvert.rtFrom },
					};
					PluginManager.analytics.TrackEvent(eEvent.StartForge, a_data, false);
				}
			}
			else
			{
				yield return GUI_2D.Instance.StartCoroutine(OnClose());
				// Asks for the shortfall: a price of 500 with 320 coins owned requests 180.
				yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_NotEnoughPopup>(RewardType.coin, (price - User.Params[RewardType.coin])));
			}
		}
        yield break;
    }

    public IEnumerator OnForgeInstantFinish()
    {
        if (data != null && data.TokenConvert != null)
        {
            // Uses the price worked out in Show, which stays 0 when no conversion data was
            // present.
            int gold = instantGold;
            if (User.Params[RewardType.gold] >= gold)
            {
                // If the gold conversion is refused, the popup closes and the store opens on the
                // source token's type.
                if (User.StartConvertTokenGold(data.id, gold))
                {
                    Dictionary<string, object> a_data = new Dictionary<string, object>
                    {
                        { "Placement", "ForgeInstant" },
                        { "LevelID", User.LastSelectedLevelId },
                        { "Tier", User.LastSelectedTier },
                        { "ConvertFrom", data.TokenConvert.rtFrom },
                        { "ConvertTo", data.TokenConvert.rtTo },
                        { "Gold", instantGold }
                    };
                    PluginManager.analytics.TrackEvent(eEvent.SpendGold, a_data, false);

                    // Each of the three timer-card achievement tiers is advanced by one.
                    AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level1, 1);
                    AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level2, 1);
                    AchievementSystem.IncreaseValue(eAchievement.UseTimerCards_Level3, 1);

                    // A zero-length timer that ends now, so the conversion counts as finished at
                    // once.
                    TimerSaveData tsd = new TimerSaveData(timerType, (int)data.id, 0, 0, DateTime.Now.AddSeconds(0).Ticks, true, 0);
                    User.AddTimer(tsd, true);
                    
                    // Closes without the hide animation.
                    yield return GUI_2D.Instance.StartCoroutine(OnCloseInstant());
                }
                else
                {
                    yield return GUI_2D.Instance.StartCoroutine(OnClose());
                    yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowStore(1, data.TokenConvert.rtFrom));
                }
            }
            else
            {
                yield return GUI_2D.Instance.StartCoroutine(OnClose());
                yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_NotEnoughPopup>(RewardType.gold, (gold - User.Params[RewardType.gold])));
            }
        }
        yield break;
    }

    public IEnumerator OnGetMore()
    {
        // The popup is closed before the store opens, whichever branch follows.
        yield return GUI_2D.Instance.StartCoroutine(OnClose());

        //show shop
        if (data != null && data.TokenConvert != null)
        {
            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowStore(1, data.TokenConvert.rtFrom));
        }
        else
        {
            // Falls back to RewardType.none when there is no conversion data to pick a token type
            // from.
            yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowStore(1, RewardType.none));
        }

        yield break;
    }
}
