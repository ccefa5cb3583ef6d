using UnityEngine;

/// <summary>
/// Info panel of a story level: its number, its missions with their progress, its reward and
/// requirements.
/// </summary>
public class GUI_Map_InfoPanel_Mission : GUI_Map_InfoPanel_Base
{
	public TextMesh lbl_level;
	public GUI_MissionDatas missionDatas;

	protected override void Start()
	{
		base.Start();
		missionDatas.Init();
	}

	public override void Refresh()
	{
		base.Refresh();
		lbl_level.SetText(gameMode.levelID.ToString());
		// The rows show the selected level (User.LastSelectedTier and LastSelectedLevelId).
		missionDatas.Refresh();
	}

	public override void SetStartGame(Transform missionsParent)
	{
		base.SetStartGame(missionsParent);
		missionDatas.transform.parent = missionsParent;
		missionDatas.transform.localPosition = Vector3.zero;
	}
}
