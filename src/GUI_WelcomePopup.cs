/// <summary>
/// Shows a popup with one OK button. Tapping it plays a click sound, closes the popup, shows the
/// map and checks for map tutorials. Show hides the object, turns off input and registers OnOk as
/// OnCloseAction before running the base show. The show and hide animations run through go_anim
/// from the bottom.
/// </summary>
public class GUI_WelcomePopup : GUI_Base {

	// Unity variables
	public UnityEngine.Transform btn_ok;
	public UnityEngine.GameObject go_anim;


	public override System.Collections.IEnumerator Show (params object[] values) {
		gameObject.SetActive (false);
		inputEnabled = false;
		OnCloseAction = this.OnOk;
		yield return GUI_2D.Instance.StartCoroutine (base.Show (values));
	}

	protected override void Update () {
		base.Update ();

		if (GUI_2D.Instance.tappedObject && inputEnabled && GUI_2D.Instance.tappedObject == this.btn_ok) {
			GUI_2D.Instance.StartCoroutine (this.OnOk ());
		}
	}

	public override void PrepareShowAnim () {
		this.go_anim.PrepareAnimation ();
	}

	public override System.Collections.IEnumerator PlayShowAnim () {
		yield return GUI_2D.Instance.StartCoroutine (this.go_anim.PlayShowAnim_BOTTOM ());
	}

	public override System.Collections.IEnumerator PlayHideAnim () {
		yield return GUI_2D.Instance.StartCoroutine (this.go_anim.PlayHideAnim_BOTTOM ());
	}

	private System.Collections.IEnumerator OnOk () {
		// OnOk clears inputEnabled before closing, so further taps or calls during the close do
		// nothing.
		if (inputEnabled) {
			SoundManager.Instance.Play2D (SoundManager.eSoundClip2D.GUI_Button_01);
			
			inputEnabled = false;
			yield return GUI_2D.Instance.StartCoroutine (GUI_2D.Instance.CloseIE<GUI_WelcomePopup> ());
			GUI_2D.Instance.ShowMap (true);
			MenuTutorial.CheckMapShowedTutorials ();
		}
	}
}
