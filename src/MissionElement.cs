/// <summary>
/// Shows one mission row: a title, an icon material picked by the mission's iconType, a progress
/// bar, the remaining amount and in-progress or completed objects. SetToBeforeMatch or
/// SetToAfterMatch must run first, because they store the gameMode and idx that Animate and
/// SetProgress read. Completed missions draw their title at half alpha.
/// </summary>
public class MissionElement : UnityEngine.MonoBehaviour {

	/// <summary>
	/// Animate's timer grows by SPEED per second, so one tween lasts about a third of a second.
	/// </summary>
	private const float SPEED = 3f;

	// Unity variables
	public UnityEngine.GameObject goInProgress;
	public UnityEngine.GameObject goCompleted;
	public UnityEngine.TextMesh txt_title;
	public UnityEngine.TextMesh txt_remaining_value;
	public UnityEngine.TextMesh txt_remaining_more;
	public UnityEngine.Transform btn_skip;
	public Progressbar pb_progress;
	public UnityEngine.Material[] mat_missionTypes;
	public UnityEngine.MeshRenderer rend_missionType;

	private GameMode gameMode;
	private int idx;
	private int titleWidth = 500;
	private int titleHeight = 60;
	private float maxCharSize = 4.7f;



	public void SetToBeforeMatch (GameMode gameMode, int idx) {
		this.gameMode = gameMode;
		this.idx = idx;

		// Completion here comes from the level stored before the match.
		bool actualIsCompleted = gameMode.IsMissionFinishedBeforeMatch (MissionSystem.levelBeforeMatch, idx);
		
		goInProgress.SetActive (!actualIsCompleted);
		goCompleted.SetActive (actualIsCompleted);

		txt_title.SetText (gameMode.missions[idx].ToString (), eFont.Font1, true, true);
		
		UnityEngine.Color c = txt_title.color;
		txt_title.color = new UnityEngine.Color (c.r, c.g, c.b, actualIsCompleted ? 0.5f : 1f);

		this.rend_missionType.material = this.mat_missionTypes[(int) gameMode.missions[idx].iconType];

		if (this.btn_skip != null)
			this.btn_skip.gameObject.SetActive (false);

		SetProgress (gameMode.missionParamsBeforeMatch[idx], gameMode.missions[idx].paramReach, false);
	}

	public void SetToAfterMatch (GameMode gameMode, int idx, float progress, bool isCompleted, bool isCompletedNow) {
		this.gameMode = gameMode;
		this.idx = idx;

		if (isCompleted && isCompletedNow) {
			PlayEffect ();
		}

		this.goInProgress.SetActive (!isCompleted);
		this.goCompleted.SetActive (isCompleted);

		// The skip button and the remaining-amount texts show only for unfinished missions that
		// gameMode reports as skippable.
		bool afterIsShowingSkipUI = !isCompleted && gameMode.IsSkippableMission (idx);
		if (this.btn_skip != null)
			this.btn_skip.gameObject.SetActive (afterIsShowingSkipUI);

		this.txt_remaining_value.gameObject.SetActive (afterIsShowingSkipUI);
		this.txt_remaining_more.gameObject.SetActive (afterIsShowingSkipUI);
	
		this.txt_title.SetText (gameMode.missions[idx].ToString (), eFont.Font1, true, true);
		
		UnityEngine.Color c = this.txt_title.color;
		this.txt_title.color = new UnityEngine.Color (c.r, c.g, c.b, isCompleted ? 0.5f : 1f);

		this.rend_missionType.material = this.mat_missionTypes[(int) gameMode.missions[idx].iconType];
		
		SetProgress (progress, gameMode.missions[idx].paramReach, false);
	}

	public void PlayEffect () {
	}

	public System.Collections.IEnumerator Animate (float progressFrom, float progressTo, float maxProgress) {
		// With no change there is nothing to tween. The skip button comes back only while the
		// mission is short of maxProgress.
		if (UnityEngine.Mathf.Approximately (progressFrom, progressTo)) {
			if (progressTo < maxProgress && this.btn_skip != null) {
				this.btn_skip.gameObject.SetActive (this.gameMode.IsSkippableMission (this.idx));
			}
			yield break;
		}

		if (this.btn_skip != null)
			this.btn_skip.gameObject.SetActive (false);

		float time = 0f;
		while (time < 1f) {
			time += SPEED * UnityEngine.Time.deltaTime;

			// Clamp01 makes the last frame land exactly on progressTo when time overshoots 1; for
			// example, 0.9 + 0.15 is clamped to 1.
			float progress = UnityEngine.Mathf.Lerp (progressFrom, progressTo, UnityEngine.Mathf.Clamp01 (time));
			SetProgress (progress, maxProgress, true);

			yield return 0;
		}

		if (this.btn_skip != null)
			this.btn_skip.gameObject.SetActive (this.gameMode.IsSkippableMission (this.idx));
	}

	private void SetProgress (float progress, float maxProgress, bool isAnimating) {
		// Remaining is maxProgress minus progress. With maxProgress 10 and progress 7,
		// ToStringParam gets 3 and the bar is set to 0.7.
		this.txt_remaining_value.SetText (string.Empty + this.gameMode.missions[this.idx].ToStringParam (maxProgress - progress), eFont.Font1, true, true);
		this.pb_progress.SetProgress (progress / maxProgress);
	}
}
