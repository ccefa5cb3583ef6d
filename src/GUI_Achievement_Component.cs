/*
 * Fills one achievement row from a GameAchievement and lets its claim button start the reward
 * claim. Set must run before Update can act, because Update reads the stored achievement's type
 * when the claim button is tapped.
 */
using UnityEngine;

public class GUI_Achievement_Component : MonoBehaviour {

	public Transform go;
	public TextMesh lbl_name;
	public TextMesh lbl_desc;
	public TextMesh lbl_progress_value;
	public TextMesh lbl_progress_max;

	[Space(10)]
	public GameObject go_active;
	public GameObject go_toBeClaimed;
	public GameObject go_completed;


	[Space(10)]
	public Progressbar progressbar;
	public Renderer pb_renderer;

	[Space(10)]
	public GameObject[] stars_inactive;
	public GameObject[] stars_active;

	[Space(10)]
	public GameObject go_reward_cash;
	public GameObject go_reward_gold;

	public TextMesh lbl_reward_cash;
	public TextMesh lbl_reward_gold;

	public Transform btn_claim;

	/// <summary>
	/// Stored by Set; Update uses its type when claiming.
	/// </summary>
	private GameAchievement achi;

	public void Set(GameAchievement achi)
	{
		this.achi = achi;

		LevelUpReward reward = this.achi.GetReward();
		lbl_name.SetText(achi.Title);
		lbl_desc.SetText(achi.Desc);

		lbl_progress_value.SetText(Util.FormatCash((int)achi.currentValue));
		lbl_progress_max.SetText("/ "+Util.FormatCash((int)achi.maxValue));

		// The bar gets the progress clamped to 0..1, while the texture scale below uses the raw
		// value.
		progressbar.SetProgress(Mathf.Clamp01(achi.progess));
		pb_renderer.material.mainTextureScale = new Vector2(achi.progess, 1f);

		// Exactly one of the three state objects is on: in progress, complete but unclaimed, or
		// complete and claimed.
		go_active.SetActive(!achi.IsCompleted && !achi.isRewardClaimed);
		go_toBeClaimed.SetActive(achi.IsCompleted && !achi.isRewardClaimed);
		go_completed.SetActive(achi.IsCompleted && achi.isRewardClaimed);

		for(int i=0;i<stars_active.Length;i++)
		{
			// Star i lights when level exceeds i. With three stars, level 1 lights star 0 only,
			// and a completed achievement at level 2 lights all three.
			bool b = (achi.level > i || (achi.IsCompleted && achi.level == stars_active.Length-1));

			stars_active[i].SetActive(b);
			stars_inactive[i].SetActive(!b);
		}

		go_reward_gold.SetActive(true);
		lbl_reward_gold.SetText(Util.FormatCash(reward[RewardType.gold]));
	}

	void Update () 
	{
		if(GUI_2D.Instance.tappedObject == btn_claim)
		{
			// Started on GUI_2D, so the coroutine is not tied to this row and keeps running if the
			// row is destroyed.
			GUI_2D.Instance.StartCoroutine(AchievementSystem.ClaimReward(achi.type));
		}
	}
}
