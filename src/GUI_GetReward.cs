/*
 * Shows the result of opening a mystery box. It credits the rewards at once, spawns the crate
 * prefab for the box's tier and plays its opening clip, then flies one card per reward into a
 * centred row before showing OK and either a free or a gold reopen button. BeforeShow hides the
 * map and parks the top bar off screen, and BeforeOnClose restores both; Hide, OnFree and OnGold
 * call it. Update turns mouse releases into button presses with a 2D raycast from the GUI camera.
 * OnFree and OnGold close this screen immediately and start a new 3D reward show for the same box
 * data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static GameDatas;
using RALTAVAN.Movement;

public class GUI_GetReward : GUI_Base
{
	public Animation show_anim;
	[Header("Crate")]
	public Transform crateParent;
	
	public Transform parent2D;
	
	public Transform btn_ok;
	public Transform btn_openForGold;
	public TextMesh lbl_price;
	public Transform btn_openForFree;

	/// <summary>
	/// Zero means no position was saved; BeforeOnClose only moves the top bar back when this
	/// differs from zero.
	/// </summary>
	Vector3 topbarStartPos = Vector3.zero;
	/// <summary>
	/// Off-screen spot used to hide the top bar. BeforeShow compares against it, so a second call
	/// (for example from OnReactivate) does not overwrite the saved start position with the hidden
	/// one.
	/// </summary>
	Vector3 topbarBackPosition = new Vector3(0, 10000, 0);

	Camera cam;
	MysteryBox_Data _data;
	Dictionary<RewardType, int> _reward;
	bool openForFree;
	bool wasMapShowed;

	public AnimationCurve animationCurve;

	bool isAnimating;

	/// <summary>
	/// Both arrays are indexed by the box type minus one, so type 1 uses the first entry. They must
	/// stay in the same tier order, and a type outside 1 to 5 throws.
	/// </summary>
	private string[] mysteryBoxPrefabs = new string[]{"Special_Reward_Tier1","Special_Reward_Tier2","Special_Reward_Tier3","Special_Reward_Tier4","Special_Reward_Tier5"};		
	private string[] animations = new string[]{"Reward_Crate_Tier1_Open","Reward_Crate_Tier2_Open","Reward_Crate_Tier3_Open","Reward_Crate_Tier4_Open","Reward_Crate_Tier5_Open"};		

	public override IEnumerator Show(params object[] values)
	{
		Debug.Log("Show...REWARD");

		BeforeShow();
		
		inputEnabled = false;
		
		this.gameObject.SetActive(true);

		OnCloseAction = OnOk;

		btn_ok.gameObject.SetActive(false);
		btn_openForFree.gameObject.SetActive(false);
		btn_openForGold.gameObject.SetActive(false);

		// values[0] must be the box data, and values[1] a bool telling whether a free reopen may
		// be offered.
		_data = (MysteryBox_Data)values[0];
		openForFree = (bool)values[1];

		// VIP points scale with the box's gold price and are added on every Show, free opens
		// included.
		VIPSystem.Instance.AddPoints(VIPSystem.VIP_POINTS_PER_GOLD * _data.GoldPrice);

		_reward = _data.Convert();

		// A non-empty tutorial reward replaces the box's own reward; OnDestroy clears it.
		if(MenuTutorial.MysteryBoxTutorialReward != null && MenuTutorial.MysteryBoxTutorialReward.Count > 0)
			_reward = MenuTutorial.MysteryBoxTutorialReward;

		// Rewards are credited before any animation, so closing early still keeps them.
		User.AddReward(_reward, true);

		InstantiateCrate(_data.type);

		yield return GUI_2D.Instance.StartCoroutine(base.Show());
		GUI_2D.Instance.HideFullScreenBG(false);
		// Input is forced off again after the base show, and stays off until the buttons appear.
		inputEnabled = false;
		
		// Update ignores clicks until the camera is set here.
		cam = GUI_2D.Instance.GUICamera;
		
		OpenCrate(_data.type);
		
		yield return new WaitForSeconds(1.2f);
		
		// Centres a row with 200 units between cards. For 3 rewards startX is -200, giving x =
		// -200, 0 and 200.
		float startX = _reward.Keys.Count * -100 + 100;

		foreach (RewardType rt in _reward.Keys)
		{
			GUI_RewardItemCard ric = GUI_RewardItemCard.InstantiateCardForReward(rt);	
			ric.SetRewardIcon(rt);
			ric.SetCount(_reward[rt]);
			ric.transform.parent = parent2D;
			ric.transform.localPosition = new Vector3(0, -350, 0);

			// A reward matching either showcase type gets the special background and animation.
			if((_data.showCase1 == rt) || (_data.showCase2 == rt))
			{
				ric.SetCardBackGround(rt,GUI_RewardItemCard.eRewardItemParticleType.special);
				ric.GetComponent<Animation>().Play("Reward_Crate_Items_Special");
			}
			else
			{
				ric.SetCardBackGround(rt,GUI_RewardItemCard.eRewardItemParticleType.simple);
				ric.GetComponent<Animation>().Play("Reward_Crate_Items");
			}
			
			Util.SetLayerRecursive(ric.transform, LayerMask.NameToLayer("UI"));
			
			Vector3 toPos = ric.transform.position;
			toPos.x = startX;
			toPos.y = -20;		
			startX += 200;
			
			// Each card moves in its own coroutine, and the starts are staggered by 0.1 s.
			StartCoroutine(AnimateCardToPosition(ric, toPos));
			
			yield return new WaitForSeconds(0.1f);
		}		
		
		yield return new WaitForSeconds(0.5f);
		
		btn_ok.gameObject.SetActive(true);
		lbl_price.SetText(Util.FormatCash(_data.GoldPrice),eFont.Font1, true, true);

		int freeMysteryCount = User.GetMysteryBox(_data.mysteryID);

		// The free button needs both the free flag and at least one stored box of this id;
		// otherwise the gold button shows. Either way one open event is tracked, with IsFree set
		// to match.
		if(openForFree  && freeMysteryCount > 0)
		{
			btn_openForFree.gameObject.SetActive(true);

			Dictionary<string, object> dParams = new Dictionary<string, object>
			{
				{ "Name", _data.GetTitle() }, 
				{ "LevelID", User.LastSelectedLevelId },
				{ "Tier", User.LastSelectedTier },
				{ "Gold", _data.GoldPrice },
				{ "IsFree",true },
			};	
			PluginManager.analytics.TrackEvent(eEvent.MysteryBoxOpen, dParams, false);
		}
		else
		{
			btn_openForGold.gameObject.SetActive(true);

			Dictionary<string, object> dParams = new Dictionary<string, object>
			{
				{ "Name", _data.GetTitle() }, 
				{ "LevelID", User.LastSelectedLevelId },
				{ "Tier", User.LastSelectedTier },
				{ "Gold", _data.GoldPrice },
				{ "IsFree",false },
			};	
			PluginManager.analytics.TrackEvent(eEvent.MysteryBoxOpen, dParams, false);
		}

		inputEnabled = true;

		// Keeps the coroutine alive until the screen is hidden, so a caller waiting on Show
		// resumes only after it closes.
		while(isShown)
		{
			yield return 0;
		}
	}

	/// <summary>
	/// At speed 2.5, t reaches 1 after about 0.4 s. The curve is sampled before t advances, and the
	/// final assignment snaps the card exactly onto the target.
	/// </summary>
	private IEnumerator AnimateCardToPosition(GUI_RewardItemCard card, Vector3 pos)
	{
		Vector3 fromPos = card.transform.position;
		float t = 0;
		float speed = 2.5f;
		while(t < 1f)
        {			
			card.transform.position = Vector3.Lerp(fromPos, pos, animationCurve.Evaluate(t));

			yield return 0;
			
			t += Time.deltaTime * speed;
		}
		
		card.transform.position = pos;
	}

	protected override void Update ()
	{
		base.Update ();
		
		if(cam != null)
		{
			if(Input.GetMouseButtonUp(0))
			{
				// A zero-direction ray only hits the collider under the pointer. OnOk checks
				// inputEnabled itself.
				Vector2 mp = cam.ScreenToWorldPoint(Input.mousePosition);
				RaycastHit2D hit = Physics2D.Raycast(mp, Vector2.zero);
				
				if(hit.transform == btn_ok)
				{
					GUI_2D.Instance.StartCoroutine(OnOk());
				}
				else if(hit.transform == btn_openForFree)
				{
					GUI_2D.Instance.StartCoroutine(OnFree());
				}				
				else if(hit.transform == btn_openForGold)
				{
					GUI_2D.Instance.StartCoroutine(OnGold());
				}
			}			
		}
	}
	
	public override void OnReactivate()
	{
		base.OnReactivate();
		// Hides the map and top bar again when this screen returns to the front.
		BeforeShow();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Clears the tutorial override so later boxes use their own rewards.
		MenuTutorial.MysteryBoxTutorialReward = null;
	}

	public override IEnumerator Hide()
	{
		BeforeOnClose();
		yield return GUI_2D.Instance.StartCoroutine(base.Hide());
	}

	void BeforeShow()
	{
		if(GUI_2D.Instance.IsMapShowed)
		{
			// Remembered so BeforeOnClose can bring the map back.
			wasMapShowed = true;
			GUI_2D.Instance.HideMap();
		}

		if(GUI_2D.Instance.guiTopBar.transform.localPosition != topbarBackPosition)
		{
			topbarStartPos = GUI_2D.Instance.guiTopBar.transform.localPosition;
			GUI_2D.Instance.guiTopBar.transform.localPosition = topbarBackPosition;
		}

		GUI_2D.Instance.HideFullScreenBG(false);
	}

	void BeforeOnClose()
	{
		if(wasMapShowed)
		{
			GUI_2D.Instance.ShowMap();
			GUI_2D.Instance.RefreshMap();
		}
		if(topbarStartPos != Vector3.zero)
		{
			GUI_2D.Instance.guiTopBar.transform.localPosition = topbarStartPos;
		}

	}

	private IEnumerator OnOk()
	{	
		if(inputEnabled)
		{
			GUI_2D.Instance.RefreshMap();
			GUI_2D.Instance.Close<GUI_GetReward>();

			// Shows tutorial step 2 once this screen has closed.
			MenuTutorial.Show(MenuTutorial.eID.mysterybox,2);

			yield return 0;
		}
	}

	private IEnumerator OnFree()
	{ 
		// Stock is checked again at press time. One box is used up, and the same free flag is
		// passed on, so the next screen can offer another free open while stock remains.
		if(User.GetMysteryBox(_data.mysteryID) > 0)
		{
			BeforeOnClose();
			GUI_2D.Instance.CloseImmediate<GUI_GetReward>();

			User.AddMysteryBox(_data.mysteryID,-1);

			yield return GUI_2D.Instance.StartCoroutine(
				GUI_2D.Instance.ShowReward3D(_data, openForFree));
		}
	}

	private IEnumerator OnGold()
	{ 	
		// On success the price is deducted and the next show is not free. Otherwise the shortfall
		// is shown: a price of 50 with 30 gold asks for 20, and this screen stays open.
		if(User.Params[RewardType.gold] >= _data.GoldPrice)
		{
			BeforeOnClose();
			GUI_2D.Instance.CloseImmediate<GUI_GetReward>();
			
			User.Params[RewardType.gold] -= _data.GoldPrice;
			
			yield return GUI_2D.Instance.StartCoroutine(
				GUI_2D.Instance.ShowReward3D(_data, false));
		}
		else
		{
			BeforeOnClose();
			yield return GUI_2D.Instance.StartCoroutine(
				GUI_2D.Instance.ShowIE<GUI_NotEnoughPopup>(RewardType.gold, _data.GoldPrice - User.Params[RewardType.gold]));
		}
	}

	void InstantiateCrate(MysteryBox_Data.eType type)
	{
		// Loads the tier's prefab from Resources under RewardCrates and places it at the crate
		// anchor's origin, at unit scale.
		GameObject go = Instantiate(Resources.Load<GameObject>("RewardCrates/" + mysteryBoxPrefabs[(int)type - 1]));
		go.transform.parent = crateParent;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		
		go.name = go.name.Replace("(Clone)", string.Empty);
	}

	void OpenCrate(MysteryBox_Data.eType type)
	{
		show_anim.Play(animations[(int)type-1]);
	}
}
