/*
 * Shows the level-up popup: it applies the reward passed in, tints the popup with the tier's
 * colours, then lays out one card per countable reward from left to right. Show runs as a
 * coroutine for as long as the popup is visible. Input stays off until every card has appeared,
 * and after that a tap on btn_share runs OnContinue. OnContinue closes the popup and brings back
 * the map's top bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_LevelUp : GUI_Base
{
    public Transform btn_share;
	public TextMesh lbl_level;
	public MeshRenderer msh_tier_bgr;
	public ZZSprite zz_tier_icon;
	public Animation animShow;
	public GameObject cardParent;

	eTier tier;
	Level _newLevel;

	/// <summary>
	/// values[0] must be a LevelUpReward. The reward is added to User before any card is drawn, so
	/// the player has it even if the popup closes early.
	/// </summary>
	public override IEnumerator Show(params object[] values)
	{
		gameObject.SetActive (false);
		inputEnabled = false;
		// Closing the popup by other means also goes through OnContinue.
		OnCloseAction = OnContinue;

		tier = User.LastSelectedTier;
		int level = User.ActualMissionLevel[tier];
		// The stage shown and the level looked up are both one below the tier's current mission
		// level.
		_newLevel = (Level)MissionSystem.GetLevel(tier, level - 1);

		lbl_level.SetText(string.Format(Localization.Localize("LEVELUP_stage"), " " + (level - 1)));

		TierData td = CGame.Instance.storage.GetTierData(tier);
		// When the tier has no TierData, the prefab's default colour and icon are kept.
		if (td != null) 
		{
			msh_tier_bgr.material.color = td.bgColor;
			zz_tier_icon.Set (td.spriteId);
		}

		LevelUpReward reward = ((LevelUpReward)values[0]);
		User.AddReward (reward, true);

		gameObject.SetActive(false);

		yield return new WaitForSeconds(0.33f);
		yield return GUI_2D.Instance.StartCoroutine(base.Show(new object[]{}));

		// Counts only the reward types that get a card, using the same exclusions and the same
		// non-positive-amount test as the layout loop below. This keeps the row centred.
		int actualRewardCount = 0;
		foreach (RewardType rt in reward.Keys) {
			if (!(rt == RewardType.none
				|| rt == RewardType.gameMode_challenge
				|| rt == RewardType.gameMode_endurance
				|| rt == RewardType.gameMode_explore
				|| rt == RewardType.doubleCoin
				|| rt == RewardType.doubleCoinTime
				|| rt == RewardType.mysteryBox
				|| rt == RewardType.noAds
				|| rt == RewardType.specialVehicle
				|| rt == RewardType.tier
				|| rt == RewardType.forge
				|| rt == RewardType.vehicle
				|| rt == RewardType.weapon
				|| reward[rt] <= 0))
			{
				actualRewardCount++;
			}
		}

		// Cards are 160 units apart and centred on x = 0. With three cards, startX = -240 + 80 =
		// -160, which places them at -160, 0 and 160. One card gives 0.
		float startX = actualRewardCount * -80 + 80;
		foreach (RewardType rt in reward.Keys)
		{
			if (rt == RewardType.none
				|| rt == RewardType.gameMode_challenge
				|| rt == RewardType.gameMode_endurance
				|| rt == RewardType.gameMode_explore
				|| rt == RewardType.doubleCoin
				|| rt == RewardType.doubleCoinTime
				|| rt == RewardType.mysteryBox
				|| rt == RewardType.noAds
				|| rt == RewardType.specialVehicle
				|| rt == RewardType.tier
				|| rt == RewardType.forge
				|| rt == RewardType.vehicle
				|| rt == RewardType.weapon
				|| reward[rt] <= 0)
				continue;

			// A missing card parent ends the whole coroutine here, so the steps after the loop
			// never run.
			if (cardParent == null)
				yield break;

			GUI_RewardItemCard ric = GUI_RewardItemCard.InstantiateCardForReward(rt);
			ric.SetRewardIcon(rt);
			ric.SetCount(reward[rt]);
			ric.transform.parent = cardParent.transform;
			ric.transform.localPosition = new Vector3(0, 0, 0);
			ric.transform.localScale = Vector3.one * 0.65f;
			ric.SetCardBackGround(rt, GUI_RewardItemCard.eRewardItemParticleType.popup);
			ric.transform.SetLayerRecursive(LayerMask.NameToLayer("UI"));
			ric.GetComponent<Animation>().Play("Reward_Card_Popup");

			// Only the world-space x is changed. The card keeps the y and z it got from being
			// reset to its parent's origin.
			Vector3 toPos = ric.transform.position;
			toPos.x = startX;
			startX += 160;
			ric.transform.position = toPos;
			yield return new WaitForSeconds(0.3f);
		}
		inputEnabled = true;

        // Both keys fall back to 0 when they have never been stored.
        int levelParam = PlayerPrefs.GetInt("LastPlayedLevel", 0);
        int tierParam = PlayerPrefs.GetInt("LastPlayedTier", 0);
        PluginManager.analytics.TrackEvent(eEvent.LevelCompleted, GameLogic.GetLevelAnalytics(levelParam, tierParam));

        PluginManager.analytics.TrackEvent(eEvent.LevelPassed, new Dictionary<string, object>() { { "LevelID", User.LastSelectedLevelId }, { "Tier", (int)User.LastSelectedTier } });

		// Holds the coroutine open until the popup is hidden, so a caller yielding on Show waits
		// for the close.
		while (isShown) 
		{
			yield return 0;
		}
	}

	protected override void Update ()
	{
		base.Update ();

		// The tap only counts while input is enabled, which is after all the cards have appeared.
		if (GUI_2D.Instance.tappedObject != null && inputEnabled && GUI_2D.Instance.tappedObject == btn_share) 
		{
            GUI_2D.Instance.StartCoroutine(OnContinue());
		}
	}

	/// <summary>
	/// Waits for the clip's full length, so anything yielding on this resumes after the show
	/// animation ends.
	/// </summary>
	public override IEnumerator PlayShowAnim()
	{
		float val = animShow.GetClip("GUI_LevelUp_PopUp_Show").length;
		animShow.Play("GUI_LevelUp_PopUp_Show");
		yield return new WaitForSeconds(val);
	}

    IEnumerator OnContinue()
    {
        if (inputEnabled)
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            // Input is cleared before the close is awaited, so repeated taps during the close
            // animation cannot start a second close.
            inputEnabled = false;
			yield return GUI_2D.Instance.StartCoroutine (GUI_2D.Instance.CloseIE<GUI_LevelUp>());

			// The top bar is restored over the map only when a map GUI exists.
			if (GUI_2D.Instance.guiMap != null)
			{
				GUI_2D.Instance.ShowTopBar(GUI_2D.Instance.guiMap.transform, false);
			}
        }
    }
}
