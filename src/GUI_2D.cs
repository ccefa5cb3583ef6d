/*
 * Keeps a stack of 2D GUI screens and routes input and layout changes to them. Screens are opened
 * with the Show/ShowIE coroutines, which reuse an open instance or create one from a prefab. A new
 * screen is pushed with AddLayer, which hides the layers below it. Closing goes through Hide,
 * RemoveLayer and Destroy, and RemoveLayer reactivates the new top. Each add or remove recomputes
 * the popup and fullscreen backgrounds, whose fades share cancel flags. Each frame, mouse presses
 * become tapped transforms through 2D raycasts on GUICamera, and screen size changes are
 * broadcast; the top bar, map and server connection check hang off the same singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameDatas;

public class GUI_2D : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it holds the most recently awakened instance; many methods here call
	/// through it rather than through this.
	/// </summary>
	public static GUI_2D Instance;
	public const float Upgrade_particle_gap_time = 0.5f;
	
	
	public Camera GUICamera;
	public GUI_TopBar p_guiTopBar;
	[System.NonSerialized] public bool IsMapShowed = false;
	
	/// <summary>
	/// The MeshRenderer materials' alpha is animated by FadeIn_IE and FadeOut_IE while the
	/// GameObject is toggled.
	/// </summary>
	public GameObject go_popupBG;			public MeshRenderer img_popupBG;
	public GameObject go_fullscreenBG;		public MeshRenderer img_fullscreenBG;
	
	// BackGround Color
	public static Color colError = new Color(0.863f, 0.133f , 0.133f);
	public static Color colOk = new Color(0.9f , 0.91f, 0.9f);

	public GUI_Notification guiNotification;
	[HideInInspector] public GUI_TopBar guiTopBar;
	[HideInInspector] public bool isTopbarShown;
	[HideInInspector] public GUI_Map guiMap;
	public List<GUI_Base> guiPrefabs;
	public GUI_Upgrade_Component guiUpgradeComponentPrefab;

	/// <summary>
	/// The four tapped fields are cleared at the start of every UpdateInput, so they are only
	/// meaningful during the frame in which they were set.
	/// </summary>
	[HideInInspector] public Transform tappedObject;
	[HideInInspector] public Transform tappedObject2;  // In case there are two object hit
	[HideInInspector] public Transform tappedDownObject;
	[HideInInspector] public Transform tappedUpObject;

	Vector3 mouseDownPos;
	int lastScreenWidth;
	int lastScreenHeight;
	bool isDragged;
	/// <summary>
	/// Open screens in push order; the last element is the visible top. Entries are cast to
	/// GUI_Base throughout, and only AddLayer and RemoveLayer change it after Awake.
	/// </summary>
	List<object> guis = new List<object>();					// All guis list
	bool isInputEnabled = true;
	/// <summary>
	/// Drag distance in pixels, scaled against a 750 px tall screen: at 1500 px height it is 10 * 2
	/// = 20 px. UpdateInput clamps it to at least 1.
	/// </summary>
	float dragThreshold = 10 * (Screen.height / 750.0f);

	#region Functions
	private void Awake()
	{
		Instance = this;
		// The flag is static and would otherwise keep the value left by a previous instance.
		isTopbarBacked = false;
		lastTopBarPos = Vector3.up * 10000;
		guiTopBar = Instantiate(p_guiTopBar) as GUI_TopBar;
		guiTopBar.transform.parent = transform;
		guiTopBar.transform.localPosition = new Vector3(0, 0, -5);
		// The top bar starts hidden whenever NeedToCheckConnection reports a problem.
		guiTopBar.gameObject.SetActive(!NeedToCheckConnection());
		isTopbarShown = false;
		go_fullscreenBG.gameObject.SetActive(true);
		ReloadGUIMap();
		guis.Clear();
	}
	
	public void ReloadGUIMap()
	{
		// The map is rebuilt only when scene index 1 is loaded. Any earlier map is destroyed first
		// so just one exists, and the new one starts hidden at local z 10.
		if(Application.loadedLevel == 1)
		{
			if(guiMap != null)
			{
				Destroy(guiMap.gameObject);
			}
			object prefab = Resources.Load("GUI_Map", typeof(GUI_Map));
			guiMap = Instantiate(prefab as GUI_Map);
			guiMap.transform.parent = transform;
			guiMap.transform.localPosition = new Vector3(0, 0, 10);
			guiMap.gameObject.SetActive(false);
			IsMapShowed = false;
		}
	}

	void OnDestroy()
	{
		if(guiMap != null)
		{
			Destroy(guiMap.gameObject);
		}
		Resources.UnloadUnusedAssets();
	}
	
	void Update()
	{
		UpdateInput();
		UpdateLayout();
	}
	
	void UpdateLayout () 
	{
		// Zero width and height mean nothing has been recorded yet, so the first frame only stores
		// the size and broadcasts nothing.
		if (lastScreenWidth == 0 && lastScreenHeight == 0)
		{
			lastScreenWidth = Screen.width;
			lastScreenHeight = Screen.height;
		}
		else if (Screen.width != lastScreenWidth || Screen.height != lastScreenHeight)
		{
			lastScreenWidth = Screen.width;
			lastScreenHeight = Screen.height;
			// BroadcastMessage reaches this object and all its children, so every GUI parented
			// under this transform can respond.
			BroadcastMessage("OnGUILayoutChanged");
		}
	}
	
	#region Input
	/// <summary>
	/// A tap is a press followed by a release without the pointer moving more than dragThreshold on
	/// either axis. With a threshold of 10, a press at (100,100) released at (105,108) is a tap; a
	/// release at (100,112) is a drag.
	/// </summary>
	void UpdateInput () 
	{
		tappedObject = null;
		tappedObject2 = null;
		tappedDownObject = null;
		tappedUpObject = null;

		if(!isInputEnabled)
		{
			return;
		}

		if( Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) )
		{
			mouseDownPos = Input.mousePosition;
			// A raycast with a zero direction acts as a point query at the world position under
			// the cursor.
			RaycastHit2D hit = Physics2D.Raycast(GUICamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			tappedDownObject = hit.transform;
			isDragged = false;
		}
		
		// Only the left button is tested for dragging, so a right-button release counts as a tap
		// unless a left-button drag happened.
		if(Input.GetMouseButton(0))
		{
			dragThreshold = Mathf.Max(1, dragThreshold);
			if(Mathf.Abs(mouseDownPos.x - Input.mousePosition.x) > dragThreshold || Mathf.Abs(mouseDownPos.y - Input.mousePosition.y) > dragThreshold)
			{
				isDragged = true;
			}
		}
		
		if( Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) )
		{
			RaycastHit2D[] hits = Physics2D.RaycastAll(GUICamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if(hits.Length > 0 && !isDragged)
			{
				// The first two hits become tappedObject and tappedObject2 when colliders overlap
				// at the release point.
				tappedObject = hits[0].transform;
				if(hits.Length > 1)
				{
					tappedObject2 = hits[1].transform;
				}

				tappedUpObject = hits[0].transform;
			}
		}
	}
	#endregion
	
	public void Show<T>(params object[] values)
	{
		StartCoroutine(ShowIE<T>(values));
	}
	
	public IEnumerator ShowIE<T>(params object[] values)
	{
		yield return StartCoroutine(ShowIE<T>(null,values));
	}
	
	/// <summary>
	/// An open instance of T is reused. A popup flagged as only-one waits, with HasOtherPopup so it
	/// does not count itself, until no other popup remains. Otherwise the prefab is instantiated
	/// and parked at y 10000 while it waits for any popup to close. It is then parented, centred,
	/// given customAction and pushed with AddLayer before its Show runs.
	/// </summary>
	public IEnumerator ShowIE<T>(GUI_Base.dOnIEnumerator customAction, params object[] values)
	{
		GUI_Base gui = null;
		T get_g = Get<T>();
		if( get_g != null ) 
		{
			gui = (GUI_Base)(object)get_g;
			
			// If only one popup is allowed, check the second popup if it has to wait
			if(gui.isPopup && gui.isOnlyOnePopup && HasOtherPopup(gui))
			{				
				while(HasOtherPopup(gui))
				{
					yield return 0;
				}
			}
			yield return StartCoroutine(gui.Show(values));
		}
		else
		{
			T getPrefab_g = GetPrefab<T>();
			gui = Instantiate((GUI_Base)(object)getPrefab_g) as GUI_Base;
			// Keeps the new instance out of view while it may be waiting below.
			gui.transform.localPosition = Vector3.up * 10000;
			
			if(gui.isPopup && gui.isOnlyOnePopup && HasPopup())
			{				
				while(HasPopup())
				{
					yield return 0;
				}
			}

			gui.transform.parent = transform;
			gui.transform.localPosition = new Vector3(0, 0, 0);
			gui.OnCustomAction = customAction;
			AddLayer(gui);
			yield return StartCoroutine(gui.Show(values));
		}
	}
	
	public void Close<T>()
	{
		StartCoroutine(CloseIE<T>());
	}
	
	/// <summary>
	/// Waits for the Hide animation before RemoveLayer reactivates the screen underneath, then
	/// destroys the object. Does nothing if no T is open.
	/// </summary>
	public IEnumerator CloseIE<T>()
	{
		T get_g = Get<T>();
		if( get_g != null )
		{
			yield return StartCoroutine((get_g as GUI_Base).Hide());
			RemoveLayer(get_g as GUI_Base);

			if( (get_g as GUI_Base) != null )
			{
				Destroy((get_g as GUI_Base).gameObject);
			}
		}
	}

	public IEnumerator CloseAll()
	{
		// A snapshot is iterated because RemoveLayer edits guis during the loop. Screens close one
		// at a time in push order, each waiting for its Hide.
		List<object> listGuis = new List<object>(guis);
		foreach(object g in listGuis)
		{
			if( g != null )
			{
				yield return StartCoroutine((g as GUI_Base).Hide());
				RemoveLayer(g as GUI_Base);

				if( (g as GUI_Base) != null )
				{
					Destroy((g as GUI_Base).gameObject);
				}
			}
		}
	}

	public bool HasPopup()
	{
		List<object> listGuis = new List<object>(guis);
		foreach (object g in listGuis) 
		{
			if(g != null && (g as GUI_Base).isPopup)
			{
				return true;
			}
		}
		return false;
	}
	
	private bool HasOtherPopup(GUI_Base self)
	{
		// self is already in guis when this is called, so it is excluded from the check.
		foreach (object g in new List<object>(guis))
		{
			if(g != null && g != (object)self && (g as GUI_Base).isPopup)
			{
				return true;
			}
		}
		return false;
	}
	
	public IEnumerator CloseAllPopup()
	{
		List<object> listGuis = new List<object>(guis);
		foreach(object g in listGuis)
		{
			if( g != null && (g as GUI_Base).isPopup )
			{
				yield return StartCoroutine((g as GUI_Base).Hide());
				RemoveLayer(g as GUI_Base);
				
				if( (g as GUI_Base) != null )
				{
					Destroy((g as GUI_Base).gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Same removal as CloseIE but synchronous, with no Hide animation awaited.
	/// </summary>
	public void CloseImmediate<T>()
	{
		T gui = Get<T>();
		if( gui != null ) 
		{
			if((gui as GUI_Base) != null)
			{
				(gui as GUI_Base).HideImmediate();
				RemoveLayer(gui as GUI_Base);
				Destroy((gui as GUI_Base).gameObject);
			}
		}
	}
	
	/// <summary>
	/// Looks in guiPrefabs first, then in Resources under the type's full name as returned by
	/// ToString. Returns default(T) if neither has it.
	/// </summary>
	public T GetPrefab<T>()
	{
		foreach(GUI_Base g in guiPrefabs)
		{
			if(g is T)
			{
				return (T)(object)g;
			}
		}
		
		string strType = typeof(T).ToString();
		object prefab = Resources.Load(strType, typeof(T));
		if(prefab != null)
		{
			return (T)prefab;
		}

		return default(T);
	}
	
	/// <summary>
	/// Returns the lowest match in the stack, or default(T) when none is open.
	/// </summary>
	public T Get<T>()
	{
		foreach(object g in guis)
		{
			if( g is T )
			{
				return (T)g;
			}
		}
		
		return default(T);
	}

	public int GetGUICount()
	{
		return guis.Count;
	}

	#region Check connection before action
	/// <summary>
	/// Plays a button sound and optionally queues an info popup when offline. The result is only
	/// whether a network is reachable.
	/// </summary>
	public bool CheckInternet(bool showPopup = true)
	{
		if(!IsInternetReachable())
		{
			SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
			if(showPopup)
				Instance.StartCoroutine(Instance.ShowIE<GUI_InfoPopup>(Localization.Localize("LBL_sorry"), Localization.Localize("POPUP_no_internet")));
			return false;
		}
		return true;
	}
	
	public bool IsInternetReachable()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public IEnumerator ShowVideoWarning()
	{
		// Logs a video impression with placement NoVideoAd before telling the player no video is
		// available.
		PluginManager.analytics.TrackEvent(GameDatas.eEvent.Video_Impression, new Dictionary<string,object>{{"Placement","NoVideoAd"}}, false);
		yield return Instance.StartCoroutine(Instance.ShowIE<GUI_InfoPopup>(Localization.Localize("LBL_sorry"), Localization.Localize("POPUP_no_video")));
	}
	#endregion
	
	public bool IsInputEnabled()
	{
		return isInputEnabled;
	}

	public void SetInputEnabled(bool enabled)
	{
		isInputEnabled = enabled;
	}
	
	/// <summary>
	/// The listed overlay types leave the screens below visible; any other type hides every
	/// existing layer. Existing layers get OnPutBackground before the new one is appended, so the
	/// new screen is not notified itself.
	/// </summary>
	public void AddLayer(GUI_Base gui)
	{
		if( gui is GUI_MenuTutorial || gui is GUI_MenuHighlight ||  gui is GUI_TutorialIngame || gui is GUI_PurchaseLoading || gui is GUI_SkipMission)
		{
			// Nothing to do
		}
		else
		{
			foreach(object g in guis)
			{
				(g as GUI_Base).gameObject.SetActive(false);
			}
		}
		foreach(object g in guis)
		{
			(g as GUI_Base).OnPutBackground();
		}
		guis.Add(gui);
		
		CheckBackgrounds(gui);
	}

	public void RemoveLayer(GUI_Base gui)
	{
		if( guis.Contains(gui) )
		{
			guis.Remove(gui);
			if( guis.Count > 0 && guis[guis.Count-1] != null && (guis[guis.Count-1] as GUI_Base) != null )
			{
				(guis[guis.Count-1] as GUI_Base).gameObject.SetActive(true);
				(guis[guis.Count-1] as GUI_Base).OnReactivate();

				// A GUI_SkipMission did not hide the layer below it when it was pushed. That layer
				// was hidden by the screen just removed, so it must be reactivated along with the
				// SkipMission.
				if(guis[guis.Count-1] is GUI_SkipMission && guis.Count > 1)
				{
					(guis[guis.Count-2] as GUI_Base).gameObject.SetActive(true);
					(guis[guis.Count-2] as GUI_Base).OnReactivate();
				}
			}
			// When the new top is a GUI_GetReward, the backgrounds are left unchanged.
			if( guis.Count > 0 && !(guis[guis.Count-1] is GUI_GetReward) )
			{
				CheckBackgrounds(guis[guis.Count-1] as GUI_Base);
			}
		}
	}
	
	/// <summary>
	/// A background is shown if any layer in the stack needs it. The passed gui's force flags only
	/// choose between instant and faded show or hide; an instant hide also requires gui to be a
	/// popup.
	/// </summary>
	private void CheckBackgrounds(GUI_Base gui)
	{
		if(NeedPopupBG())
		{
			InitPopupBG(gui.ForceShowPopupBG);
		}
		else
		{
			HidePopupBG(gui.isPopup && gui.ForceHidePopupBG);
		}
		
		if(NeedFullScreenBG())
		{
			InitFullScreenBG(gui.ForceShowFullscreenBG);
		}
		else
		{
			HideFullScreenBG(gui.isPopup && gui.ForceHideFullscreenBG);
		}
	}
	
	/// <summary>
	/// These flags double as cancel tokens: each fade loop runs only while its flag stays set. The
	/// Init methods clear the fading-out flag and the Hide methods clear the fading-in flag.
	/// </summary>
	bool isFullscreenBGFadingIn = false;			bool isPopupBGFadingIn = false;
	bool isFullscreenBGFadingOut = false;			bool isPopupBGFadingOut = false;
	
	public void InitFullScreenBG(bool forceShow)
	{
		// Cancelling a running fade-out deactivates the object here. The fade-out loop then exits
		// without its own SetActive(false), and the block below can reactivate the object and fade
		// in from zero.
		if(isFullscreenBGFadingOut)
		{
			go_fullscreenBG.gameObject.SetActive(false);
			isFullscreenBGFadingOut = false;
		}
		if(!go_fullscreenBG.gameObject.activeInHierarchy)
		{
			go_fullscreenBG.gameObject.SetActive(true);
			if(forceShow)
			{
				Color color = img_fullscreenBG.material.color;
				color.a = 1;
				img_fullscreenBG.material.color = color;
			}
			else
			{
				// StartCoroutine needs this object to be active. If it is inactive, the background
				// is activated without a fade, keeping its current alpha.
				if(gameObject.activeInHierarchy)
				{
					StartCoroutine(FadeIn_IE(go_fullscreenBG, img_fullscreenBG, 1));
				}
			}
		}
	}

	public void HideFullScreenBG(bool forceHide)
	{
		// Clearing the flag stops a running fade-in on its next frame. The fade-out then starts
		// from whatever alpha was reached.
		if(isFullscreenBGFadingIn)
		{
			isFullscreenBGFadingIn = false;
		}
		if(go_fullscreenBG.gameObject.activeInHierarchy)
		{
			if(forceHide)
			{
				go_fullscreenBG.gameObject.SetActive(false);
			}
			else
			{
				StartCoroutine(FadeOut_IE(go_fullscreenBG, img_fullscreenBG, 1));
			}
		}
	}

	public void InitPopupBG(bool forceShow)
	{
		if(isPopupBGFadingOut)
		{
			go_popupBG.gameObject.SetActive(false);
			isPopupBGFadingOut = false;
		}
		if(!go_popupBG.gameObject.activeInHierarchy)
		{
			go_popupBG.gameObject.SetActive(true);
			if(forceShow)
			{
				img_popupBG.material.color = new Color(1,1,1,1);
			}
			else
			{
				if(gameObject.activeInHierarchy)
				{
					StartCoroutine(FadeIn_IE(go_popupBG, img_popupBG, 0));
				}
			}
		}
	}

	public void HidePopupBG(bool forceHide)
	{
		if(isPopupBGFadingIn)
		{
			isPopupBGFadingIn = false;
		}
		
		if(go_popupBG.gameObject.activeInHierarchy)
		{
			if(forceHide)
			{
				go_popupBG.gameObject.SetActive(false);
			}
			else
			{
				StartCoroutine(FadeOut_IE(go_popupBG, img_popupBG, 0));
			}
		}
	}

	/// <summary>
	/// Alpha restarts at 0 and rises 5 per second, so a full fade takes about 0.2 s. At 60 fps,
	/// deltaTime is about 0.0167, giving roughly 0.083 per frame and 12 frames.
	/// </summary>
	IEnumerator FadeIn_IE(GameObject parent, MeshRenderer mesh, int idx)
	{
		// idx = 0 for popup
		// idx = 1 for full screen
		if(idx == 0)
			isPopupBGFadingIn = true;
		else
			isFullscreenBGFadingIn = true;
		
		Color color = mesh.material.color;
		color.a = 0;
		while(color.a < 1 && ((idx == 0 && isPopupBGFadingIn) || (idx == 1 && isFullscreenBGFadingIn)))
		{
			// Ativate Back ground, not active at the start
			if(!parent.gameObject.activeInHierarchy)
			{
				parent.gameObject.SetActive(true);
			}
			
			color.a += Time.deltaTime * 5;
			color.a = Mathf.Min(color.a, 1);
			mesh.material.color = color;
			yield return 0;
		}
		
		if(idx == 0)
			isPopupBGFadingIn = false;
		else
			isFullscreenBGFadingIn = false;
	}

	/// <summary>
	/// idx = 0 for popup
	/// idx = 1 for full screen
	/// </summary>
	IEnumerator FadeOut_IE(GameObject parent, MeshRenderer mesh, int idx)
	{
		Color color = mesh.material.color;
		
		// idx = 0 for popup
		// idx = 1 for full screen
		if(idx == 0)
			isPopupBGFadingOut = true;
		else
			isFullscreenBGFadingOut = true;
		
		// Starts from the material's current alpha, so a fade-out interrupting a fade-in continues
		// smoothly downward.
		while(color.a > 0 && ((idx == 0 && isPopupBGFadingOut) || (idx == 1 && isFullscreenBGFadingOut)))
		{
			color.a -= Time.deltaTime * 5;
			color.a = Mathf.Max(color.a, 0);
			mesh.material.color = color;
			yield return 0;
		}
		// If an Init method cleared the flag mid-fade, it already handled activation, so the
		// object is not deactivated here.
		if((idx == 0 && isPopupBGFadingOut) || (idx == 1 && isFullscreenBGFadingOut))
			parent.gameObject.SetActive(false);
		
		if(idx == 0)
			isPopupBGFadingOut = false;
		else
			isFullscreenBGFadingOut = false;
	}
	
	/// <summary>
	/// Checks every layer in the stack, not only the top one.
	/// </summary>
	private bool NeedPopupBG()
	{
		foreach(object g in guis)
		{
			if((g as GUI_Base).NeedPopupBG)
			{
				return true;
			}
		}
		return false;
	}

	private bool NeedFullScreenBG()
	{
		foreach(object g in guis)
		{
			if((g as GUI_Base).NeedFullScreenBG)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True as soon as any open layer is not a popup.
	/// </summary>
	public bool HasValideTimerGUI()
	{
		foreach(object g in guis)
		{
			if(!(g as GUI_Base).isPopup)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// While the map is shown, the main camera and the GarageCamera on its parent are disabled. A
	/// full map also fades out any backgrounds no layer needs.
	/// </summary>
	public void ShowMap(bool fullMap = true)
	{
		if(guiMap != null)
		{
			CGame.Instance.MainCamera.enabled = false;
			CGame.Instance.MainCamera.transform.parent.gameObject.GetComponent<GarageCamera>().enabled = false;
			guiMap.gameObject.SetActive(true);
			guiMap.ReInit(fullMap);
			IsMapShowed = true;
		}
		
		if(fullMap)
		{
			HideBackgrounds();
		}
	}
	
	public void HideBackgrounds()
	{
		if(!NeedPopupBG())
		{
			HidePopupBG(false);
		}
		if(!NeedFullScreenBG())
		{
			HideFullScreenBG(false);
		}
	}
	
	public void HideMap()
	{
		if(guiMap != null)
		{
			CGame.Instance.MainCamera.enabled = true;
			CGame.Instance.MainCamera.transform.parent.gameObject.GetComponent<GarageCamera>().enabled = true;
			guiMap.gameObject.SetActive(false);
			IsMapShowed = false;
		}
	}

	/// <summary>
	/// Skipped while any popup is open unless force is set. Only currency is shown in a Mission
	/// level or for a store, or for an inventory set to show only currency. With a parent, the bar
	/// is placed 20 units lower in z than that parent.
	/// </summary>
	public void ShowTopBar(Transform parent = null, bool force = false)
	{
		if(guiTopBar != null)
		{
			if(!HasPopup() || force)
			{
				guiTopBar.gameObject.SetActive(true);
				guiTopBar.RefreshParams();
				
				SetTopBarCurrency(CGame.Level == eLevel.Mission || (parent != null && (parent.GetComponent<GUI_Store>()!=null || (parent.GetComponent<GUI_Inventory>()!=null && parent.GetComponent<GUI_Inventory>().IsOnlyCurrencyVisible)) ));
				Vector3 pos = guiTopBar.transform.position;
				if(parent != null)
				{
					pos.z = parent.position.z - 20;
				}
				guiTopBar.transform.position = pos;
				isTopbarShown = true;
			}
		}
	}

	public void SetTopBarCurrency(bool onlyCurrency)
	{
		if(guiTopBar != null)
		{
			guiTopBar.Set(onlyCurrency);
		}
	}
	
	public void SetTopBarCoins(int coins)
	{
		if(guiTopBar != null)
		{
			guiTopBar.SetCoins(coins);
		}
	}
	
	public void SetTopBarGold(int golds)
	{
		if(guiTopBar != null)
		{
			guiTopBar.SetGolds(golds);
		}
	}

	public IEnumerator AnimateTopBarCurrencyIE(Dictionary<RewardType, int> rewards)
	{
		yield return StartCoroutine(guiTopBar.AnimateCurrencyIE(rewards));
	}

	/// <summary>
	/// Static, so it is shared across instances. The y 10000 position marks that no position has
	/// been saved.
	/// </summary>
	static bool isTopbarBacked = false;
	public Vector3 lastTopBarPos = Vector3.up * 10000;
	public void MoveTopBarToBack()
	{
		if(guiTopBar != null && !isTopbarBacked)
		{
			// The bar is not moved back while a GUI_Revive is open. Its world position is saved so
			// BringTopBarToFront can restore it exactly.
			if(Instance.Get<GUI_Revive>() == null)
			{
				isTopbarBacked = true;
				lastTopBarPos = guiTopBar.transform.position;
				guiTopBar.transform.localPosition = new Vector3(0, 0, 5);
			}
		}
	}

	public void BringTopBarToFront()
	{
		if(guiTopBar != null && isTopbarBacked)
		{
			isTopbarBacked = false;
			guiTopBar.gameObject.SetActive(true);
			guiTopBar.transform.position = lastTopBarPos;
			lastTopBarPos = Vector3.up * 10000;
		}
	}
	
	public void SetSelectionTopBar(GUI_TopBar.eIndex buttonIdx)
	{
		if(guiTopBar != null)
		{
			guiTopBar.SetSelection(buttonIdx);
		}
	}

	public void HideTopBar()
	{
		if(guiTopBar != null)
		{
			guiTopBar.gameObject.SetActive(false);
			isTopbarShown = false;
		}
	}
	
	public void RefreshMap()
	{
		if(guiMap != null)
		{
			guiMap.Refresh();
		}
	}
	
	/// <summary>
	/// An open store only switches to the requested sub-menu instead of opening a second store.
	/// </summary>
	public IEnumerator ShowStore(int idx, RewardType rewardType = RewardType.none)
	{
		if(Instance.Get<GUI_Store>() != null)
		{
			Instance.Get<GUI_Store>().ShowSubMenu(idx);
			yield break;
		}
		else
		{
			yield return Instance.StartCoroutine(Instance.ShowIE<GUI_Store>(idx, rewardType));
		}
	}

	public IEnumerator ShowReward2D(Dictionary<RewardType, int> reward, bool needRainParticle = false)
	{
		if(reward != null)
		{
			// One reward popup is shown per positive, non-vehicle entry, each awaited before the
			// next.
			foreach(KeyValuePair<RewardType, int> kvp in reward)
			{
				if(kvp.Value>0 && kvp.Key != RewardType.vehicle)
				{
					yield return Instance.StartCoroutine(Instance.ShowIE<GUI_GetReward_2D>(kvp.Key, kvp.Value, needRainParticle));
				}
			}
		}
		// The currency animation is started without waiting for it to finish.
		StartCoroutine(Instance.AnimateTopBarCurrencyIE(reward));
		if(guiNotification != null)
		{
			guiNotification.CloseNotification();
		}
	}

	public IEnumerator ShowReward3D(IAP_Data data, bool openForFree)
	{
		yield return Instance.StartCoroutine(Instance.ShowIE<GUI_GetReward>(data, openForFree));
	}
	
	public IEnumerator ShowRateNowPopup(bool force = false)
	{
		if(!User.IsRated)
		{
			bool needRateNow = false;
			if(!force)
			{
				// Without force, the prompt appears at counts 28, 35, 42, 49 and 56, then at 75,
				// 90 and 105. A count of 45 is in the first range, where 45 % 7 is 3, so nothing
				// shows. Counts at or below 25, exactly 60, or 120 and above never trigger.
				if(User.PlayCount > 25 && User.PlayCount < 60)
				{
					needRateNow = (User.PlayCount %7 == 0);
				}
				else if(User.PlayCount > 60 && User.PlayCount < 120)
				{
					needRateNow = (User.PlayCount %15 == 0);
				}
			}
			else
			{
				needRateNow = true;
			}
			
			if(needRateNow)
			{
				yield return Instance.StartCoroutine(Instance.ShowIE<GUI_RateNowPopup>());
				// Waits until no popup at all is open, not only the rate popup.
				while(Instance.HasPopup())
				{
					yield return 0;
				}
			}
		}
	}
	
	/// <summary>
	/// Each listed menu is removed at once if it is open, and then the coroutine yields one frame.
	/// </summary>
	public IEnumerator CloseAllMenu()
	{
		CloseImmediate<GUI_Map2>();
		CloseImmediate<GUI_Garage>();
		CloseImmediate<GUI_CarCustomization>();
		CloseImmediate<GUI_Weapons>();
		CloseImmediate<GUI_Profile>();
		CloseImmediate<GUI_Options>();
		CloseImmediate<GUI_Achievements>();
		CloseImmediate<GUI_Store>();
		CloseImmediate<GUI_Inventory>();
		yield return 0;
	}
	
	#region Server Connection
	/// <summary>
	/// Stops overlapping checks; only the section after the guard is protected.
	/// </summary>
	bool checkConnectionInProgress = false;
	public IEnumerator CheckConnection()
	{
		if(!CGame.connectionCheckEnabled)
		{
			yield break;
		}
		if( Instance.Get<GUI_ServerConnection>() != null)
		{
			// An open connection screen re-runs its own check before the guard, even while another
			// check is in progress.
			yield return Instance.StartCoroutine(Instance.Get<GUI_ServerConnection>().CheckConnection());
		}
		
		if(checkConnectionInProgress)
		{
			yield break;
		}
		
		checkConnectionInProgress = true;
		
		if(NeedToCheckConnection())
		{
			if( Instance.Get<GUI_ServerConnection>() == null)
			{
				yield return StartCoroutine(ShowIE<GUI_ServerConnection>());
			}
			else
			{
				yield return Instance.StartCoroutine(Instance.Get<GUI_ServerConnection>().CheckConnection());
			}
		}
		
		checkConnectionInProgress = false;
	}
	
	public bool NeedToCheckConnection()
	{
		// Any one of these makes a check necessary: no avatar, a negative user ID, no network,
		// gameplay disabled on the server side, or a reported server error.
		return ( !User.IsAvatarSet
				|| User.ID < 0
				|| !Instance.IsInternetReachable()
				|| !ServerCommunication.Instance.IsGameplayEnabled
				|| ServerCommunication.Instance.HasError);
	}
	#endregion
	#endregion
}
