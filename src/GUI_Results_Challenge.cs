/*
 * Shows the challenge results screen: either the completed or the failed panel, with the same
 * avatar texture and cash labels. After the base show animation, it adds the run's coin reward
 * onto a top bar that starts at the balance minus that reward. Back and continue both lead to the
 * garage, and restart reruns the game; each path checks inputEnabled.
 */
using UnityEngine;
using System.Collections;

public class GUI_Results_Challenge : GUI_Base
{
	[Space(10)]
	public GameObject goFailed;
	public Transform btn_restart;
	public Transform btn_back;
	public Renderer avatar_failed;
	public TextMesh lbl_cash;
	
	[Header("VIP Cash")]
	public GameObject go_vipCash;
	public TextMesh lbl_vipCash;
	
	[Space(10)]
	public GameObject goCompleted;
	public Transform btn_continue;
	public Renderer avatar_completed;
	
	private GMChallenge gmChallenge;
	
	private Result _results;
	
	public override IEnumerator Show(params object[] values)
	{
		gameObject.SetActive(true);
		
		_results = (Result)values[0];
		// Throws InvalidCastException if the result's game mode is not a GMChallenge.
		gmChallenge = (GMChallenge)_results.GameMode;

		GUI_2D.Instance.ShowTopBar(transform, false);
		// Starts below the real balance by the run reward, so the animation after base.Show counts
		// it back up.
		GUI_2D.Instance.SetTopBarCoins(User.Params[RewardType.coin] - _results.CashRewardWithDoubleCoins);
		
		goFailed.SetActive(false);
		goCompleted.SetActive(false);

		lbl_cash.SetText(Util.FormatCash(_results.CashReward));
		lbl_vipCash.SetText(Util.FormatCash(_results.CashRewardVIP));

		Texture2D tex = Resources.Load<Texture2D>("avatar" + User.SelectedAvatar + "_basic");
		// Both panels share one loaded texture, so whichever panel is shown has the avatar set.
		avatar_failed.material.mainTexture = avatar_completed.material.mainTexture = tex;
		
		if(_results.IsJustCompleted)
		{
			goCompleted.SetActive(true);
		}
		else
		{
			goFailed.SetActive(true);
		}
		
		yield return GUI_2D.Instance.StartCoroutine(base.Show(values));

		GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.AnimateTopBarCurrencyIE(new System.Collections.Generic.Dictionary<RewardType, int>() {
			{ RewardType.coin, _results.CashRewardWithDoubleCoins },
		}));
		
		GUI_2D.Instance.guiNotification.ShowNotifications();
	}
	
	protected override void Update ()
	{
		base.Update();
		
		if(GUI_2D.Instance.tappedObject != null && inputEnabled)
		{
			if(GUI_2D.Instance.tappedObject == btn_back)
			{
				GUI_2D.Instance.StartCoroutine( OnBackToMenu() );
			}
			
			if(GUI_2D.Instance.tappedObject == btn_continue)
			{
				GUI_2D.Instance.StartCoroutine( OnBackToMenu() );
			}
			
			if(GUI_2D.Instance.tappedObject == btn_restart)
			{
				GUI_2D.Instance.StartCoroutine( OnRestart() );
			}
		}
	}
	
	/// <summary>
	/// Closes the screen, destroys the game logic, and waits for the loading screen before
	/// switching to the garage.
	/// </summary>
	public IEnumerator OnBackToMenu()
	{
		if(inputEnabled)
		{
			GUI_2D.Instance.guiNotification.CloseNotification();
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Results_Challenge>());
			CGame.Instance.DestroyGamelogic();
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Loading>());
			CGame.SetLevel(eLevel.Garage);	
		}
	}
	/// <summary>
	/// Unlike the main results screen, it restarts without showing the rate popup first.
	/// </summary>
	public IEnumerator OnRestart()
	{
		if(inputEnabled)
		{
			GUI_2D.Instance.guiNotification.CloseNotification();
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_Results_Challenge>());
			CGame.Instance.StartCoroutine( CGame.Instance.RestartGame() );
		}
	}
}
