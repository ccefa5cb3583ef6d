/*
 * Lets the player choose between local save data and server save data after login, showing a
 * summary of each. Show parses the server hashtable into a mission level per tier and picks the
 * highest tier whose unlock requirement is met. It then lists tier, level, cash and golds for the
 * server side. The local side reads the user's max level and currency params. OnLocalData and
 * OnServerData close the popup, then call the server save update with true or false while saving
 * is briefly enabled. Closing the popup counts as choosing local data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_FBLoggedIn : GUI_Base 
{

	public Transform btn_local_data;
	public Transform btn_server_data;
	public TextMesh lbl_local_data;
	public TextMesh lbl_server_data;

	private Hashtable newData;
	
	public override IEnumerator Show( params object[] values )
	{
		gameObject.SetActive(false);
		inputEnabled = false;
		OnCloseAction = OnLocalData;

		newData = (Hashtable) values[0];

		string serverStr = string.Empty;

		sUnlockTier actualMission;
		Dictionary<eTier, int> ActualMissionLevel = new Dictionary<eTier, int>();
		if(newData != null)
		{
			actualMission = new sUnlockTier();
			actualMission.tier = eTier.tier1;
			actualMission.levelID = 1;
			// Tier 1 reads the missionLevel key, while tiers 2 to 4 read keys built as "ml" plus
			// the tier number, such as "ml3". A missing key counts as level 0.
			for(int i = 4; i >= 1; i--){
				eTier newTier = (eTier) i;
				int mLevel = 0;
				if (newTier == eTier.tier1) {
					mLevel = newData["missionLevel"] != null ? int.Parse(newData["missionLevel"].ToString()) : 0;
				} else {
					mLevel = newData["ml" + (int)newTier] != null ? int.Parse(newData["ml" + (int)newTier].ToString()) : 0;
				}
				ActualMissionLevel[newTier] = mLevel;
			}
			// Scanning from tier 4 down, the first tier with a nonzero level whose unlock tier has
			// reached its required level wins. If none qualifies, the default of tier 1, level 1
			// remains. The unlock tier must be one of tiers 1 to 4, because only those keys are
			// filled.
			for(int i = 4; i >= 1; i--){
				eTier newTier = (eTier) i;
				sUnlockTier unlockOfLevel = User.GetUnlockTier(newTier);
				if(ActualMissionLevel[unlockOfLevel.tier] >= unlockOfLevel.levelID && ActualMissionLevel[newTier] > 0){
					actualMission = new sUnlockTier();
					actualMission.tier = newTier;
					actualMission.levelID = ActualMissionLevel[newTier];
					break;
				}
			}
			serverStr += "Actual tier: " + (int) actualMission.tier + "\n";
			serverStr += "Actual level: " + (int) actualMission.levelID + "\n";
			// The cash and golds lines appear only when their keys are present in the server data.
			if(newData["C"] != null)	serverStr += "Cash: " + int.Parse(newData["C"].ToString()) + "\n";
			if(newData["G"] != null)	serverStr += "Golds: " + int.Parse(newData["G"].ToString()) + "\n";
			
		}

		lbl_server_data.SetText(serverStr, eFont.Font1);

		string localStr = string.Empty;
		localStr += "Actual tier: " + (int) User.GetMaxLevel().tier + "\n";
		localStr += "Actual level: " + User.GetMaxLevel().levelID + "\n";
		localStr += "Cash: " + User.Params[RewardType.coin] + "\n";
		localStr += "Golds: " + User.Params[RewardType.gold] + "\n";
		

		lbl_local_data.SetText(localStr, eFont.Font1);



		yield return GUI_2D.Instance.StartCoroutine(base.Show());
		inputEnabled = true;
		while (isShown) yield return 0;
	}

	protected override void Update()
	{
		base.Update();
		
		if(GUI_2D.Instance.tappedObject != null && inputEnabled)
		{
			if(GUI_2D.Instance.tappedObject == btn_local_data) GUI_2D.Instance.StartCoroutine(OnLocalData());
			else if(GUI_2D.Instance.tappedObject == btn_server_data) GUI_2D.Instance.StartCoroutine(OnServerData());
		}
	}

		
	IEnumerator OnLocalData()
	{
		if(inputEnabled)
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			inputEnabled = false;
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_FBLoggedIn>());
			// Saving is enabled only around the update call and is switched off again right after
			// it.
			User.NeedToSaveUserEnabled = true;
			User.SERVER_UpdateUserSaveData(true);
			User.NeedToSaveUserEnabled = false;
		}
	}
	
	IEnumerator OnServerData()
	{
		if(inputEnabled)
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			inputEnabled = false;
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_FBLoggedIn>());
			User.NeedToSaveUserEnabled = true;
			User.SERVER_UpdateUserSaveData(false);
			User.NeedToSaveUserEnabled = false;
		}
	}
}
