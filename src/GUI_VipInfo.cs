/*
 * Shows the player's current VIP level, the progress toward the next level, and a row of per-level
 * buttons that open a benefits panel. Show fills the labels from VIPSystem and User, places the
 * current-points marker along the progress bar, then keeps running while isShown is true. Update
 * acts on taps only while inputEnabled is set: back closes the screen through OnBack, the close
 * button hides the benefits panel, and a level button shows that level's benefits.
 */
using UnityEngine;
using System.Collections;

public class GUI_VIPInfo : GUI_Base {

	#region Properties
	public Transform btn_back;
	
	public TextMesh lblVipLevel;
	public TextMesh lblVipPrevLevel;
	public TextMesh lblVipPrevPoint;
	public TextMesh lblVipNextLevel;
	public TextMesh lblVipNextPoint;
	public GameObject goVipActualPoint;
	public TextMesh lblVipActualPoint;
	public GameObject[] vipButtons;
	public Progressbar pbProgress;
	
	public GameObject goBenefits;
	public TextMesh lblbenefitsTitle;
	public TextMesh lblBenefitsDesc;
	public Transform btnCloseBenefits;
	#endregion

	public override IEnumerator Show(params object[] values) {
		gameObject.SetActive(true);
		inputEnabled = false;
		OnCloseAction = OnBack;

		int lvl=VIPSystem.Instance.Level;
		VIPSystem.VIPLevel infoPrev=VIPSystem.GetVIPLevelInfo(lvl);
		VIPSystem.VIPLevel infoNext=VIPSystem.GetVIPLevelInfo(lvl+1);

		// At the top level there is no next entry, so the current level is reused; both
		// requirements are then equal and the bar shows full.
		if(infoNext==null)
			infoNext=infoPrev;

		float prevPoint=infoPrev.pointRequirement;
		float nextPoint=infoNext.pointRequirement;

		lblVipLevel.SetText(string.Format(Localization.Localize("VIP_level"),infoPrev.level));
		lblVipPrevLevel.SetText(string.Format(Localization.Localize("VIP_level"),infoPrev.level));
		lblVipPrevPoint.SetText(Util.FormatCash((int)prevPoint));
		lblVipNextLevel.SetText(string.Format(Localization.Localize("VIP_level"),infoNext.level));
		lblVipNextPoint.SetText(Util.FormatCash((int)nextPoint));
		lblVipActualPoint.SetText(Util.FormatCash((int)User.VIPPoints));
		// Fraction of the way from the current level's requirement to the next one. For example,
		// 1000 and 3000 with 2000 points gives 0.5. Equal requirements give 1.
		float p=nextPoint>prevPoint ? Mathf.Clamp01((User.VIPPoints-prevPoint)/(nextPoint-prevPoint)) : 1f;
		pbProgress.SetProgress(p);

		Vector3 pos=lblVipPrevPoint.transform.position;
		// The marker's x slides between the two point labels by the same fraction, and the marker
		// sits 80 units below them.
		pos.x=Mathf.Lerp(lblVipPrevPoint.transform.position.x,lblVipNextPoint.transform.position.x,p);
		pos.y-=80;
		goVipActualPoint.transform.position=pos;

		goBenefits.SetActive(false);

		for(int c=0;c<vipButtons.Length;c++) {
			// Button index c stands for level c+1. With lvl 2, buttons 0 and 1 are unlocked.
			vipButtons[c].transform.FindChild("bgr_locked").gameObject.SetActive(c>=lvl);
			vipButtons[c].transform.FindChild("lbl_title").GetComponent<TextMesh>().SetText(string.Format(Localization.Localize("VIP_level"),c+1));
		}

		yield return GUI_2D.Instance.StartCoroutine(base.Show());

		// The coroutine finishes only once the screen is hidden.
		while(isShown)
			yield return 0;
	}

	protected override void Update() {
		base.Update();

		if(GUI_2D.Instance.tappedObject!=null && inputEnabled) {

			if(GUI_2D.Instance.tappedObject==btn_back) {
				GUI_2D.Instance.StartCoroutine(OnBack());
			}
			else if(GUI_2D.Instance.tappedObject==btnCloseBenefits) {
				HideBenefits();
			}
			else {
				for(int c=0;c<vipButtons.Length;c++) {
					if(GUI_2D.Instance.tappedObject2==vipButtons[c].transform || GUI_2D.Instance.tappedObject==vipButtons[c].transform) {
						ShowBenefits(c+1);
					}
				}
			}
		}
	}

	private void ShowBenefits(int lvl) {
		VIPSystem.VIPLevel level=VIPSystem.GetVIPLevelInfo(lvl);
		// If there is no info for the level, the panel stays as it was.
		if(level!=null) {
			goBenefits.SetActive(true);
			lblbenefitsTitle.SetText(string.Format(Localization.Localize("VIP_level"),lvl));
			lblBenefitsDesc.SetText(level.ToString());
		}

	}

	private void HideBenefits() {
		goBenefits.SetActive(false);
	}

	public IEnumerator OnBack() {
		yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_VIPInfo>());
	}
}
