using UnityEngine;

/// <summary>
/// One level's node on the map: its number (or a mode level's name), its tier's map sprite for
/// locked, open or selected, a mark once done and a badge for what it brings: the new feature
/// of a story level, the loot of an explore trip that has come back.
/// </summary>
public class GUI_MapButton : MonoBehaviour
{
	public TextMesh lbl_level;
	public ZZSprite zz_icon;
	public GameObject go_completed;
	public GameObject go_badge;

	[System.NonSerialized]
	public GameMode gameMode;

	public void Set(GameMode gm)
	{
		gameMode = gm;
		lbl_level.SetText(gm.LevelMode == eLevelMode.level ? gm.levelID.ToString() : gm.Name);
	}

	public void Refresh(bool isSelected)
	{
		bool isLocked = !GUI_Map.IsSelectable(gameMode);
		TierData td = CGame.Instance.storage.GetTierData(gameMode.tier);
		if (td != null)
			zz_icon.Set(isLocked ? td.map_sprite_locked : isSelected ? td.map_sprite_selected : td.map_sprite_active);

		go_completed.SetActive(gameMode.IsCompletedBefore());
		if (gameMode.LevelMode == eLevelMode.explore)
		{
			TimerSaveData tsd = User.GetTimerSaveData(eTimerType.explore, gameMode.levelID);
			go_badge.SetActive(tsd != null && tsd.GetRechargeCountdown() <= 0);
		}
		else
		{
			go_badge.SetActive(!isLocked && !gameMode.IsCompletedBefore() && gameMode.newFeature != eNewFeatureOnLevel.none);
		}
	}
}
