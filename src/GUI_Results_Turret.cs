/*
 * Shows the turret mission result. Show fills cash and VIP cash from the Result passed first,
 * hides both outcome groups and then shows only the completed or the failed one, based on
 * IsTurretCompleted. Back and continue lead to OnBackToMenu, which loads the garage; restart goes
 * through the loading screen back into the mission level. Both paths clear notifications and close
 * this panel before tearing down game logic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_Results_Turret : GUI_Base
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

	GameMode gm;
	Result _results;

	public override IEnumerator Show(params object[] values)
	{
		gameObject.SetActive(true);
		{
			_results = (Result)values[0];
			gm = _results.GameMode;
		}
		GUI_2D.Instance.ShowTopBar(transform, false);
		// The bar starts at the balance minus this result's reward, and the same amount is
		// animated in after the show animation.
		GUI_2D.Instance.SetTopBarCoins(User.Params[RewardType.coin] - _results.CashRewardWithDoubleCoins);

		goFailed.SetActive(false);
		goCompleted.SetActive(false);
		lbl_cash.SetText( Util.FormatCash(_results.CashReward) );
		lbl_vipCash.SetText(Util.FormatCash(_results.CashRewardVIP));

		Texture2D tex = Resources.Load<Texture2D>("avatar" + User.SelectedAvatar.ToString() + "_basic");
		// Both outcome groups get the same avatar texture, so whichever group is activated below
		// is already filled.
		avatar_failed.material.mainTexture = avatar_completed.material.mainTexture = tex;

		if (_results.IsTurretCompleted)
			goCompleted.SetActive(true);
		else
			goFailed.SetActive(true);

		yield return GUI_2D.Instance.StartCoroutine(base.Show(values));

		GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.AnimateTopBarCurrencyIE(new Dictionary<RewardType, int> {
			{ RewardType.coin, _results.CashRewardWithDoubleCoins }
		}));
	}

	protected override void Update()
	{
		base.Update();

	  	if(GUI_2D.Instance.tappedObject != null && inputEnabled)
		{
			if(GUI_2D.Instance.tappedObject == btn_back)
				GUI_2D.Instance.StartCoroutine( OnBackToMenu() );
			// Continue acts like back: both return to the garage.
			if(GUI_2D.Instance.tappedObject == btn_continue)
				GUI_2D.Instance.StartCoroutine( OnBackToMenu() );
		 	else if(GUI_2D.Instance.tappedObject == btn_restart)
				GUI_2D.Instance.StartCoroutine( OnRestart() );
		}
	}

	public IEnumerator OnBackToMenu()
	{
		if(inputEnabled)
		{
			GUI_2D.Instance.guiNotification.CloseNotification();
			yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.CloseIE<GUI_Results_Turret>() );
			CGame.Instance.DestroyGamelogic();
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Loading>());
			CGame.SetLevel(eLevel.Garage);
		}
	}

	public IEnumerator OnRestart()
	{
		if(inputEnabled) 
		{
			GUI_2D.Instance.guiNotification.CloseNotification();
			yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.CloseIE<GUI_Results_Turret>() );
			CGame.Instance.DestroyGamelogic();
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.ShowIE<GUI_Loading>());
			CGame.SetLevel(eLevel.Mission);
		}
	}
};
