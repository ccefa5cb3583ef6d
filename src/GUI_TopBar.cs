/*
 * Runs the top bar of the game's 2D menus. It lays out the menu buttons across the screen width,
 * highlights the selected one, shows badge counts, and shows coin, gold and token balances. Each
 * frame, Update checks the object GUI_2D reports as tapped and starts the matching screen
 * coroutine on GUI_2D.Instance. From outside the garage level, those coroutines cancel the match
 * and reload the garage, storing the target in the static lastSelected field. Awake reads that
 * field back after the load. Which token row appears is decided by CheckTokenNeed from the screens
 * that are open, and SetTokens applies it with a slide animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUI_TopBar : MonoBehaviour
{
	/// <summary>
	/// Values from map to profile are indexes into menuButtons and menuButtonBadges, so their order
	/// must match the inspector arrays. none (-1) means no highlighted button.
	/// </summary>
	public enum eIndex
	{
		none = -1,
		map = 0,
		garage,
		weapon,
		inventory,
		achievements,
		options,
		store,
		profile
	}

	/// <summary>
	/// Static, so it outlives the scene reload done by the On* coroutines. The new bar's Awake uses
	/// it to highlight the button that triggered the reload.
	/// </summary>
	public static eIndex lastSelected = eIndex.none;

	[Space(20f)]
	public Transform[] menuButtons;
	public Transform[] menuLines;
	public GameObject[] menuButtonBadges;
	public TextMesh[] menuTitles;

	[Space(20f)]
	public TextMesh lblCoins;
	public ParticleSystem ps_coins;
	public TextMesh lblGold;
	public ParticleSystem ps_golds;
	public Transform btnShop;
	public Transform bgCurrency;
    public Transform buttonSelection;

	public GameObject goMenu;
	public GameObject goCurrency;

	[Header("Avatar")]
	public GameObject go_avatar;
	public GUI_Avatar p_avatar_pic;
	/// <summary>
	/// Created once from p_avatar_pic by RefreshAvatar and then reused, so later refreshes only
	/// re-initialise it.
	/// </summary>
	protected GUI_Avatar avatar_pic;
	public Transform btn_profile_pic;

	/// <summary>
	/// Tapping this opens the profile screen with index 1 instead of 0.
	/// </summary>
	public Transform btn_vip;
	public TextMesh lbl_vip;

	/// <summary>
	/// Two token rows: goTokens with the plain labels and sprites, and goTokensBig with the "2"
	/// labels and sprites, which SetTokens turns on only when a second reward type is given.
	/// </summary>
	[Header("Tokens")]
	public GameObject goTokens;
	public GameObject goTokensBig;
	public Transform btn_tokens;
	public TextMesh lblTokenBronze;
	public TextMesh lblTokenSilver;
	public TextMesh lblTokenGold;
	public ZZSprite sprTokenBronze;
	public ZZSprite sprTokenSilver;
	public ZZSprite sprTokenGold;
	public TextMesh lblTokenBronze2;
	public TextMesh lblTokenSilver2;
	public TextMesh lblTokenGold2;
	public ZZSprite sprTokenBronze2;
	public ZZSprite sprTokenSilver2;
	public ZZSprite sprTokenGold2;

	/// <summary>
	/// Set only through Set(); true while the menu buttons are visible rather than just the
	/// currency.
	/// </summary>
	[NonSerialized]
	public bool hasMenu = false;

	private bool _inputEnabled = true;
	/// <summary>
	/// When false, RefreshCoins, RefreshGolds and RefreshTokens do nothing, so the labels keep
	/// whatever SetCoins, SetGolds or an animation last wrote.
	/// </summary>
	[NonSerialized]
	public bool IsRefreshingEnabled = true;

	/// <summary>
	/// Reward types shown in the first token row; silver and gold are always the two enum values
	/// after bronze, as assigned in SetTokens.
	/// </summary>
	private RewardType rwTypeBronze = RewardType.none;
	private RewardType rwTypeSilver = RewardType.none;
	private RewardType rwTypeGold = RewardType.none;

	/// <summary>
	/// Same three types for the second row; it shows only when rwTypeBronze2 is not none.
	/// </summary>
	private RewardType rwTypeBronze2 = RewardType.none;
	private RewardType rwTypeSilver2 = RewardType.none;
	private RewardType rwTypeGold2 = RewardType.none;
	
    /// <summary>
    /// A first-ever top bar has no stored selection yet and defaults to the map.
    /// </summary>
    private void Awake()
    {
        if ( lastSelected == eIndex.none )
            lastSelected = eIndex.map;

        // SetSelection also lays out the buttons and refreshes badges, so both are done here
        // before the first frame.
        SetSelection( lastSelected );

            RefreshAvatar();
    }

    private void Start() {
        RefreshBadges();
        RefreshLocalizations();
        // force is true so the empty token state is applied even though rwTypeBronze already
        // equals none, which makes SetTokens hide the token rows.
        GUI_2D.Instance.StartCoroutine(SetTokens(RewardType.none, RewardType.none, true));
    }
    
    /// <summary>
    /// Polls the tap each frame instead of using callbacks. Each gate below swallows the tap, with
    /// no sound and no screen change, while a garage level-up is pending with the map open, while
    /// the map is scrolling, or during the welcome tutorial.
    /// </summary>
    private void Update()
    {
        if (GUI_2D.Instance.tappedObject == null)
        {
            return;
        }

        if (MissionSystem.needToHandleLevelUp && CGame.Level == eLevel.Garage && GUI_2D.Instance.Get<GUI_Map2>() != null)
        {
            return;
        }

        if (GUI_2D.Instance.guiMap != null && GUI_2D.Instance.guiMap.IsScrollLingMap)
        {
            return;
        }

        if (User.ActualTutorialId == MenuTutorial.eID.welcome)
        {
            return;
        }

        // Each branch starts its coroutine on GUI_2D.Instance, which ties the coroutine's lifetime
        // to that object rather than to this bar, since the screen change may reload the level.
        if (GUI_2D.Instance.tappedObject == menuButtons[0])	//MAP
        {
            if (IsInputEnabled())
            {
                GUI_2D.Instance.StartCoroutine(OnMap());
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            }
        }
        else if (GUI_2D.Instance.tappedObject == menuButtons[1])	//GARAGE
        {
            if (IsInputEnabled())
            {
                GUI_2D.Instance.StartCoroutine(OnGarage());
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            }
        }
        else if (GUI_2D.Instance.tappedObject == menuButtons[2])	//WEAPONS
        {
            if (IsInputEnabled())
            {
                GUI_2D.Instance.StartCoroutine(OnWeapons());
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            }
        }
        else if (GUI_2D.Instance.tappedObject == menuButtons[3])	//INVENTORY
        {
            if (IsInputEnabled())
            {
                // Index 1 is passed so OnInventory closes the other screens and moves the
                // highlight before opening.
                GUI_2D.Instance.StartCoroutine(OnInventory(1));
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            }
        }
        else if (GUI_2D.Instance.tappedObject == menuButtons[4])	//ACHIEVEMENTS
        {
            if (IsInputEnabled())
            {
                GUI_2D.Instance.StartCoroutine(OnAchievements());
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            }
        }
        else if (GUI_2D.Instance.tappedObject == menuButtons[5])	//SETTINGS
        {
            if (IsInputEnabled())
            {
                GUI_2D.Instance.StartCoroutine(OnSettings());
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            }
        }
        else if (GUI_2D.Instance.tappedObject == menuButtons[6])	//SHOP
        {
            if (IsInputEnabled())
            {
                GUI_2D.Instance.StartCoroutine(OnStore(0));
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            }
        }
        else if (GUI_2D.Instance.tappedObject == btnShop)	//IAP
        {
            if (IsInputEnabled())
            {
                GUI_2D.Instance.StartCoroutine(OnIAP());
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            }
        }
        else if (GUI_2D.Instance.tappedObject == btn_profile_pic)	//PROFILE
        {
            if (IsInputEnabled())
            {
                GUI_2D.Instance.StartCoroutine(OnProfile());
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            }
        }
        else if (GUI_2D.Instance.tappedObject == btn_vip)	//VIP
        {
            if (IsInputEnabled())
            {
                GUI_2D.Instance.StartCoroutine(OnProfile(1));
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            }
        }
        else if (GUI_2D.Instance.tappedObject == btn_tokens)
        {
            // The token counter leads to the same inventory view as the inventory button.
            if (IsInputEnabled())
            {
                GUI_2D.Instance.StartCoroutine(OnInventory(1));
                SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
            }
        }
    }

	/// <summary>
	/// &amp;&amp; binds tighter than ||, so the first group is true when no level-up is pending and
	/// no GM change is running, or when GUI_Map2 is not open. For example, a pending level-up still
	/// allows input as long as GUI_Map2 is closed. The second group also requires that any open
	/// GUI_Results screen has its own input enabled.
	/// </summary>
	private static bool IsInputEnabled()
	{
		return (!MissionSystem.needToHandleLevelUp && !GUI_Map.isGMChangeInProgress || GUI_2D.Instance.Get<GUI_Map2>() == null) &&
			(GUI_2D.Instance.Get<GUI_Results>() == null || GUI_2D.Instance.Get<GUI_Results>().inputEnabled);
    }
	
    /// <summary>
    /// Rewrites every balance label from User.Params and re-evaluates which token row fits the
    /// current screens before drawing it.
    /// </summary>
    public void RefreshParams()
    {
        RefreshCoins();
        RefreshGolds();
        CheckTokenNeed();
        RefreshTokens();
		// The localized VIP_level text is used as a format string, with the VIP level filling its
		// {0}.
		lbl_vip.SetText( string.Format( Localization.Localize( "VIP_level" ), VIPSystem.Instance.Level ), eFont.Font1, true );
    }

    public void RefreshAvatar()
    {
        // Only the first call builds and places the avatar under go_avatar. Later calls just
        // re-run Init with the currently selected avatar.
        if ( avatar_pic == null )
        {
			avatar_pic = Instantiate( p_avatar_pic );
			avatar_pic.transform.parent = go_avatar.transform;
			avatar_pic.transform.localPosition = new Vector3( -3, 3f, -0.81f );
			avatar_pic.transform.localScale = new Vector3( 1.37f, 1.4f, 1f );
        }

        avatar_pic.Init( User.SelectedAvatar );
    }

    void RefreshCoins()
    {
        if ( IsRefreshingEnabled )
        {
		    lblCoins.SetText( Util.FormatCash( User.Params[RewardType.coin] ), eFont.Font1, true );
		}
	}

    /// <summary>
    /// Writes the label directly, ignoring IsRefreshingEnabled and User.Params, so callers can show
    /// a value other than the stored balance.
    /// </summary>
    public void SetCoins( int coins )
    {
        lblCoins.SetText( Util.FormatCash( coins ), eFont.Font1, true );
    }

    /// <summary>
    /// Expects User.Params to already include the rewards. Each label counts between the balance
    /// minus the reward and the current balance; for example, 1500 coins after a 200 reward gives
    /// 1300 and 1500. A null dictionary or no positive coin or gold entry does nothing.
    /// </summary>
    public IEnumerator AnimateCurrencyIE( Dictionary<RewardType, int> rewards )
    {
        if ( rewards != null )
        {
            bool hasAnim = false;
            if ( rewards.ContainsKey( RewardType.coin ) && rewards[RewardType.coin] > 0 )
            {
                hasAnim = true;
                ps_coins.Play();
                GUI_2D.Instance.StartCoroutine( GUIAnimation.PlayNumberCounting( lblCoins, User.Params[RewardType.coin], 1f, 1, User.Params[RewardType.coin] - rewards[RewardType.coin] ) );
            }

            if ( rewards.ContainsKey( RewardType.gold ) && rewards[RewardType.gold] > 0 )
            {
                hasAnim = true;
                ps_golds.Play();
                GUI_2D.Instance.StartCoroutine( GUIAnimation.PlayNumberCounting( lblGold, User.Params[RewardType.gold], 1f, 1, User.Params[RewardType.gold] - rewards[RewardType.gold] ) );
            }

            // Waits 2 seconds, then RefreshParams writes the exact stored values over the counting
            // labels.
            if ( hasAnim )
            {
                SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.GUI_Cash_Add_01 );
                yield return new WaitForSeconds( 2f );
                RefreshParams();
            }
        }
    }

    void RefreshGolds()
    {
        if ( IsRefreshingEnabled )
        {
		    lblGold.SetText( Util.FormatCash( User.Params[RewardType.gold] ), eFont.Font1, true );
        }
	}

    void RefreshTokens() {
        if ( IsRefreshingEnabled ) {
            // A row of types is drawn only when its bronze type is set. The icons come from the
            // game storage and the counts from User.Params.
            if ( rwTypeBronze != RewardType.none ) {
                sprTokenBronze.Set( CGame.Instance.storage.GetRewardIcon( rwTypeBronze, false ) );
                sprTokenSilver.Set( CGame.Instance.storage.GetRewardIcon( rwTypeSilver, false ) );
                sprTokenGold.Set( CGame.Instance.storage.GetRewardIcon( rwTypeGold, false ) );

                lblTokenBronze.SetText( Util.FormatCash( User.Params[rwTypeBronze] ), eFont.Font1, true );
                lblTokenSilver.SetText( Util.FormatCash( User.Params[rwTypeSilver] ), eFont.Font1, true );
                lblTokenGold.SetText( Util.FormatCash( User.Params[rwTypeGold] ), eFont.Font1, true );
            }
            if ( rwTypeBronze2 != RewardType.none ) {
                sprTokenBronze2.Set( CGame.Instance.storage.GetRewardIcon( rwTypeBronze2, false ) );
                sprTokenSilver2.Set( CGame.Instance.storage.GetRewardIcon( rwTypeSilver2, false ) );
                sprTokenGold2.Set( CGame.Instance.storage.GetRewardIcon( rwTypeGold2, false ) );

                lblTokenBronze2.SetText( Util.FormatCash( User.Params[rwTypeBronze2] ), eFont.Font1, true );
                lblTokenSilver2.SetText( Util.FormatCash( User.Params[rwTypeSilver2] ), eFont.Font1, true );
                lblTokenGold2.SetText( Util.FormatCash( User.Params[rwTypeGold2] ), eFont.Font1, true );
            }
        }
    }

    /// <summary>
    /// need means a first row is wanted. had means one was already showing, so it must slide out
    /// before new types appear. big means a second row is wanted, and it needs the first row as
    /// well. Only the bronze type is compared for the early exit, so a call whose first type is
    /// unchanged is ignored unless force is set, even if rType2 differs.
    /// </summary>
    public IEnumerator SetTokens( RewardType rType, RewardType rType2 = RewardType.none, bool force = false ) {
        bool need = rType != RewardType.none;
        bool same = rwTypeBronze == rType;
        bool had = rwTypeBronze != RewardType.none;
        bool big = need && rType2 != RewardType.none;

        if ( same && !force ) {
            yield break;
        }

        // Silver and gold are derived by enum arithmetic; for example, passing
        // token_vehicle_bronze uses the next two RewardType values as silver and gold. Adding
        // entries between those values in RewardType would change what is shown.
        rwTypeBronze = rType;
        rwTypeSilver = rType + 1;
        rwTypeGold = rType + 2;
        
        rwTypeBronze2 = rType2;
        rwTypeSilver2 = rType2 + 1;
        rwTypeGold2 = rType2 + 2;

        goTokens.SetActive( need );
        goTokensBig.SetActive( big );

        // When switching from one visible row to another, the coroutine waits until goTokens
        // slides to x 300 at speed 4. It then updates the icons and counts and starts the slide
        // back to x 0 at speed 7 without waiting for it to finish.
        if ( need ) {
            if ( had ) {
                Vector3 sPos1 = goTokens.transform.localPosition;
                Vector3 ePos1 = sPos1;
                ePos1.x = 300f;
                yield return GUI_2D.Instance.StartCoroutine( GUIAnimation.PlayAnim( goTokens, sPos1, ePos1, 4f ) );
            }
            RefreshTokens();
            Vector3 sPos = goTokens.transform.localPosition;
            Vector3 ePos = sPos;
            ePos.x = 0f;
            GUI_2D.Instance.StartCoroutine( GUIAnimation.PlayAnim( goTokens, sPos, ePos, 3.5f * 2 ) );
        } else {
            Vector3 sPos = goTokens.transform.localPosition;
            Vector3 ePos = sPos;
            ePos.x = 300f;
            GUI_2D.Instance.StartCoroutine( GUIAnimation.PlayAnim( goTokens, sPos, ePos, 4f ) );
        }
        
        RefreshTokens();
    }

    /// <summary>
    /// Decides the token row from open screens in priority order. Any popup or the store clears it.
    /// In the garage, customization shows part tokens; otherwise it shows upgrade tokens if the
    /// selected vehicle is owned and purchase tokens if not. The weapons screen follows the same
    /// owned/not-owned rule. The story-mode start screen outside turret mode shows vehicle and
    /// weapon upgrade tokens in two rows. Anything else clears the tokens.
    /// </summary>
    public void CheckTokenNeed() {
        if ( !GUI_2D.Instance.HasPopup() && GUI_2D.Instance.Get<GUI_Store>() == null ) {
            if ( GUI_2D.Instance.Get<GUI_Garage>() != null ) {
                if ( !GUI_2D.Instance.Get<GUI_Garage>().isCustomizationActive ) {
                    bool hasVeh = User.HasVehicle( User.SelectedVehicle );
                    if ( hasVeh )
                        GUI_2D.Instance.StartCoroutine( SetTokens( RewardType.token_vehicle_upgrade_bronze ) );
                    else
                        GUI_2D.Instance.StartCoroutine( SetTokens( RewardType.token_vehicle_bronze ) );
                } else {
                    GUI_2D.Instance.StartCoroutine( SetTokens( RewardType.token_vehicle_parts_bronze ) );
                }
            } else if ( GUI_2D.Instance.Get<GUI_Weapons>() != null ) {
                bool hasWeap = User.HasWeapon( User.SelectedWeaponType );
                if ( hasWeap )
                    GUI_2D.Instance.StartCoroutine( SetTokens( RewardType.token_weapon_upgrade_bronze ) );
                else
                    GUI_2D.Instance.StartCoroutine( SetTokens( RewardType.token_weapon_bronze ) );
            } else if ( GUI_2D.Instance.Get<GUI_StartGame>() != null && GameLogic.Instance != null && GameLogic.Instance.gameMode != null &&
                GameLogic.Instance.gameMode.LevelMode == eLevelMode.STORY && !GameLogic.Instance.gameMode.IsTurretMode ) {
                GUI_2D.Instance.StartCoroutine( SetTokens( RewardType.token_vehicle_upgrade_bronze, RewardType.token_weapon_upgrade_bronze ) );
            } else {
                GUI_2D.Instance.StartCoroutine( SetTokens( RewardType.none ) );
            }
        } else {
            GUI_2D.Instance.StartCoroutine( SetTokens( RewardType.none ) );
        }
    }

    /// <summary>
    /// Like SetCoins, this bypasses IsRefreshingEnabled and the stored balance.
    /// </summary>
    public void SetGolds( int golds )
    {
        lblGold.SetText( Util.FormatCash( golds ), eFont.Font1, true );
    }

    /// <summary>
    /// Every badge is first hidden, so only the counts computed below can show one. The map,
    /// inventory, options, profile and store badges stay hidden.
    /// </summary>
    public void RefreshBadges()
    {
        SetBadge( eIndex.options, 0 );
        SetBadge( eIndex.map, 0 );
        SetBadge( eIndex.garage, 0 );
        SetBadge( eIndex.weapon, 0 );
        SetBadge( eIndex.inventory, 0 );
        SetBadge( eIndex.achievements, 0 );
        SetBadge( eIndex.profile, 0 );
        SetBadge( eIndex.store, 0 );

        int garageNotifications = 0;
        // Garage placements count only when garage logic exists, no car-part timer is running, and
        // the player's mission level in the customization unlock tier has reached its unlock
        // level.
        if ( GarageLogic.Instance != null && User.GetTimerSaveDataByCategory( eTimerType.car_part ) == null &&
            User.ActualMissionLevel[GameDatas.CUSTOMIZATION_UNLOCKLEVEL.tier] >= GameDatas.CUSTOMIZATION_UNLOCKLEVEL.levelID ) {
            garageNotifications += User.GetAvailablePlacementCount( GarageLogic.Instance.GetVehicle() );
        }

        SetBadge( eIndex.garage, garageNotifications );

        int weaponNotifications = 0;
        SetBadge( eIndex.weapon, weaponNotifications );

        SetBadge( eIndex.achievements, AchievementSystem.GetCompletedAchievements() );

        // Badges are refreshed on every selection change, so the token row is re-checked at the
        // same point.
        CheckTokenNeed();
    }

    /// <summary>
    /// menuTitles indexes 0 to 6 follow the eIndex order from map to store; profile has no title.
    /// Each label is emptied before it gets its localized text.
    /// </summary>
    public void RefreshLocalizations()
    {
        menuTitles[0].SetText( string.Empty, eFont.Font1, true );
        menuTitles[1].SetText( string.Empty, eFont.Font1, true );
        menuTitles[2].SetText( string.Empty, eFont.Font1, true );
        menuTitles[3].SetText( string.Empty, eFont.Font1, true );
        menuTitles[4].SetText( string.Empty, eFont.Font1, true );
        menuTitles[5].SetText( string.Empty, eFont.Font1, true );
        menuTitles[6].SetText( string.Empty, eFont.Font1, true );

        lblGold.SetText( string.Empty, eFont.Font1, true );
        // The currency labels are emptied here and refilled only through RefreshCoins and
        // RefreshGolds, so they stay blank while IsRefreshingEnabled is false.
        lblCoins.SetText( string.Empty, eFont.Font1, true );
        
        menuTitles[0].SetText( Localization.Localize( "TOPBAR_map_title" ), eFont.Font1, true );
        menuTitles[1].SetText( Localization.Localize( "TOPBAR_garage_title" ), eFont.Font1, true );
        menuTitles[2].SetText( Localization.Localize( "TOPBAR_weapons_title" ), eFont.Font1, true );
        menuTitles[3].SetText( Localization.Localize( "TOPBAR_inventory_title" ), eFont.Font1, true );
        menuTitles[4].SetText( Localization.Localize( "TOPBAR_achievements_title" ), eFont.Font1, true );
        menuTitles[5].SetText( Localization.Localize( "TOPBAR_settings_title" ), eFont.Font1, true );
        menuTitles[6].SetText( Localization.Localize( "TOPBAR_store_title" ), eFont.Font1, true );
        
        RefreshCoins();
        RefreshGolds();
        CheckTokenNeed();
    }

    /// <summary>
    /// Hides the menu buttons, keeping the currency area, when onlyCurrency is true.
    /// </summary>
    public void Set( bool onlyCurrency )
    {
        hasMenu = !onlyCurrency;
        goMenu.SetActive( !onlyCurrency );
    }

    /// <summary>
    /// Spreads the buttons evenly across the screen after reserving 110 units on the left and 210
    /// on the right. For example, with a width of 1280 and 8 buttons: the total is 960 and dif is
    /// 960/7, about 137.1. Button 0 is centred at -640 + 68.6 + 110 = -461.4, and each next button
    /// is 137.1 further right.
    /// </summary>
    private void UpdatePositions()
    {
        float screenWidth_Half = CGame.GetScreenWidth() / 2f;
        float left = 110f;
        float rigth = 210f;
        float totalWidth = CGame.GetScreenWidth() - left - rigth;
        float dif = totalWidth / ( menuButtons.Length - 1 );

        // All but the last menuButtons entry are placed this way, and each one's collider is
        // widened to one slot so taps fill the slot.
        for ( int i = 0; i < ( menuButtons.Length - 1 ); i++ ) {
            Vector3 pos = menuButtons[i].transform.localPosition;
            pos.x = ( -screenWidth_Half + ( dif / 2f ) ) + ( i * dif ) + left;
            pos.z = -0.2f;
            menuButtons[i].transform.localPosition = pos;

            Vector2 size = menuButtons[i].GetComponent<BoxCollider2D>().size;
            size.x = dif;
            menuButtons[i].GetComponent<BoxCollider2D>().size = size;
        }

        // Each divider line sits on the right edge of slot i, one full dif past where slot i
        // starts.
        for ( int i = 0; i < menuLines.Length; i++ ) {
            Vector3 pos = menuLines[i].transform.localPosition;
            pos.x = -screenWidth_Half + dif + ( i * dif ) + left;
            menuLines[i].transform.localPosition = pos;
        }

        #region SELECTION
        // The highlight is stretched on its x scale to one slot width.
        Vector3 scale = buttonSelection.transform.localScale;
        scale.x = dif;
        buttonSelection.transform.localScale = scale;
        #endregion
    }
    
    #region EVENTS
    /// <summary>
    /// Outside the garage level, the match is cancelled unless it already ended, game logic is
    /// destroyed, a loading screen is shown, and the garage level is loaded with the map remembered
    /// for the next Awake. Inside the garage, it acts only if the map screen is not already open.
    /// It mutes garage sounds, closes the other screens, and resets and shows the map before
    /// opening GUI_Map2.
    /// </summary>
    public static IEnumerator OnMap()
    {
        if ( CGame.Level != eLevel.Garage ) {
            if ( GameLogic.Instance == null || !GameLogic.Instance.onEnded ) {
                MissionSystem.OnMatchCanceled();
            }
            CGame.Instance.DestroyGamelogic();
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_Loading>() );
            lastSelected = eIndex.map;
            CGame.SetLevel( eLevel.Garage );
        } else if ( GUI_2D.Instance.Get<GUI_Map2>() == null ) {
            if ( GarageSounds.instance != null ) {
                GarageSounds.instance.Mute_Sounds( true );
            }
            yield return GUI_2D.Instance.StartCoroutine( CloseAll() );
            GUI_2D.Instance.HideMap();
            GUI_2D.Instance.ShowMap( true );
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_Map2>() );
            GUI_2D.Instance.SetSelectionTopBar( eIndex.map );
            GUI_2D.Instance.RefreshMap();
        }
    }

    /// <summary>
    /// Follows the same reload-or-open pattern as OnMap, but unmutes garage sounds only when the
    /// user has sound on. It hides the map instead of showing it.
    /// </summary>
    public static IEnumerator OnGarage()
    {
        if ( CGame.Level != eLevel.Garage ) {
            if ( GameLogic.Instance == null || !GameLogic.Instance.onEnded ) {
                MissionSystem.OnMatchCanceled();
            }
            CGame.Instance.DestroyGamelogic();
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_Loading>() );
            lastSelected = eIndex.garage;
            CGame.SetLevel( eLevel.Garage );
        } else if ( GUI_2D.Instance.Get<GUI_Garage>() == null ) {
            if ( User.IsSoundEnabled && GarageSounds.instance != null ) {
                GarageSounds.instance.Mute_Sounds( false );
            }
            yield return GUI_2D.Instance.StartCoroutine( CloseAll() );
            GUI_2D.Instance.HideMap();
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_Garage>() );
            GUI_2D.Instance.SetSelectionTopBar( eIndex.garage );
        }
    }

    /// <summary>
    /// Sets the static flag before opening the garage, so the garage can open into customization.
    /// </summary>
    public static IEnumerator OnCustomize()
    {
        GUI_Garage.needToShowCustomization = true;
        yield return GUI_2D.Instance.StartCoroutine( OnGarage() );
    }

    /// <summary>
    /// Unlike the other events, this closes all screens before the loading screen when leaving a
    /// match. idx 0 opens the inventory on top of what is showing, without closing other screens or
    /// moving the highlight. Garage sounds are muted only when sound is enabled.
    /// </summary>
    public static IEnumerator OnInventory( int idx )
    {
        if ( CGame.Level != eLevel.Garage ) {
            if ( GameLogic.Instance == null || !GameLogic.Instance.onEnded ) {
                MissionSystem.OnMatchCanceled();
            }
            CGame.Instance.DestroyGamelogic();
            yield return GUI_2D.Instance.StartCoroutine( CloseAll() );
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_Loading>() );
            lastSelected = eIndex.inventory;
            CGame.SetLevel( eLevel.Garage );
        } else if ( GUI_2D.Instance.Get<GUI_Inventory>() == null ) {
            if ( User.IsSoundEnabled && GarageSounds.instance != null ) {
                GarageSounds.instance.Mute_Sounds( true );
            }
            if ( idx != 0 ) {
                yield return GUI_2D.Instance.StartCoroutine( CloseAll() );
                GUI_2D.Instance.HideMap();
                GUI_2D.Instance.ShowMap( false );
                GUI_2D.Instance.SetSelectionTopBar( eIndex.inventory );
            }
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_Inventory>( idx ) );
        }
    }

    public static IEnumerator OnWeapons()
    {
        if ( CGame.Level != eLevel.Garage ) {
            if ( GameLogic.Instance == null || !GameLogic.Instance.onEnded ) {
                MissionSystem.OnMatchCanceled();
            }
            CGame.Instance.DestroyGamelogic();
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_Loading>() );
            lastSelected = eIndex.weapon;
            CGame.SetLevel( eLevel.Garage );
        } else if ( GUI_2D.Instance.Get<GUI_Weapons>() == null ) {
            //Buy weapon tutorial...
            if ( !User.IsCompletedTutorial( MenuTutorial.eID.buyWeapon ) && !User.HasWeapon( ePartType.weapon_rifle ) ) {
                WeaponDatas rifle = WeaponDatas.GetDatas( ePartType.weapon_rifle );
                if ( User.ActualMissionLevel[rifle.requiredTier] > rifle.requiredLevelId ) {
                    User.ActualTutorialId = MenuTutorial.eID.buyWeapon;
                    MenuTutorial.ActualTutorialIdx = 1;
                }
            }

            if ( GarageSounds.instance != null ) {
                GarageSounds.instance.Mute_Sounds( true );
            }
            yield return GUI_2D.Instance.StartCoroutine( CloseAll() );
            GUI_2D.Instance.HideMap();
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_Weapons>() );
            GUI_2D.Instance.SetSelectionTopBar( eIndex.weapon );
        }
    }
    
    /// <summary>
    /// Opens the store directly through GUI_2D.ShowStore. It does not close other screens or move
    /// the top-bar highlight.
    /// </summary>
    public static IEnumerator OnStore( int idx )
    {
        if ( CGame.Level != eLevel.Garage ) {
            if ( GameLogic.Instance == null || !GameLogic.Instance.onEnded ) {
                MissionSystem.OnMatchCanceled();
            }
            CGame.Instance.DestroyGamelogic();
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_Loading>() );
            lastSelected = eIndex.store;
            CGame.SetLevel( eLevel.Garage );
        } else if ( GUI_2D.Instance.Get<GUI_Store>() == null ) {
            if ( GarageSounds.instance != null ) {
                GarageSounds.instance.Mute_Sounds( true );
            }
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowStore( idx ) );
        }
    }

    /// <summary>
    /// idx is passed to the profile screen; the VIP button uses 1.
    /// </summary>
    public static IEnumerator OnProfile( int idx = 0 )
    {
        if ( CGame.Level != eLevel.Garage ) {
            if ( GameLogic.Instance == null || !GameLogic.Instance.onEnded ) {
                MissionSystem.OnMatchCanceled();
            }
            CGame.Instance.DestroyGamelogic();
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_Loading>() );
            lastSelected = eIndex.profile;
            CGame.SetLevel( eLevel.Garage );
        } else if ( GUI_2D.Instance.Get<GUI_Profile>() == null ) {
            if ( GarageSounds.instance != null ) {
                GarageSounds.instance.Mute_Sounds( true );
            }
            yield return GUI_2D.Instance.StartCoroutine( CloseAll() );
            GUI_2D.Instance.HideMap();
            GUI_2D.Instance.ShowMap( false );
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_Profile>( idx ) );
            GUI_2D.Instance.SetSelectionTopBar( eIndex.profile );
        }
    }

    public static IEnumerator OnAchievements()
    {
        if ( CGame.Level != eLevel.Garage ) {
            if ( GameLogic.Instance == null || !GameLogic.Instance.onEnded ) {
                MissionSystem.OnMatchCanceled();
            }
            CGame.Instance.DestroyGamelogic();
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_Loading>() );
            lastSelected = eIndex.achievements;
            CGame.SetLevel( eLevel.Garage );
        } else if ( GUI_2D.Instance.Get<GUI_Achievements>() == null ) {
            if ( GarageSounds.instance != null ) {
                GarageSounds.instance.Mute_Sounds( true );
            }
            yield return GUI_2D.Instance.StartCoroutine( CloseAll() );
            GUI_2D.Instance.HideMap();
            GUI_2D.Instance.ShowMap( false );
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_Achievements>() );
            GUI_2D.Instance.SetSelectionTopBar( eIndex.achievements );
        }
    }

    /// <summary>
    /// Opens the VIP info screen with no level check or screen cleanup.
    /// </summary>
    public static IEnumerator OnVip()
    {
        yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_VIPInfo>() );
    }

    /// <summary>
    /// Unlike the other screen events, this calls ShowMap(false) without HideMap first.
    /// </summary>
    public static IEnumerator OnSettings()
    {
        if ( CGame.Level != eLevel.Garage ) {
            if ( GameLogic.Instance == null || !GameLogic.Instance.onEnded ) {
                MissionSystem.OnMatchCanceled();
            }
            CGame.Instance.DestroyGamelogic();
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_Loading>() );
            lastSelected = eIndex.options;
            CGame.SetLevel( eLevel.Garage );
        } else if ( GUI_2D.Instance.Get<GUI_Options>() == null ) {
            if ( GarageSounds.instance != null ) {
                GarageSounds.instance.Mute_Sounds( true );
            }
            yield return GUI_2D.Instance.StartCoroutine( CloseAll() );
            GUI_2D.Instance.ShowMap( false );
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowIE<GUI_Options>() );
            GUI_2D.Instance.SetSelectionTopBar( eIndex.options );
        }
    }

    /// <summary>
    /// Outside the garage, it opens the store's tab 2 over the running level, without leaving the
    /// match. It turns on the store's back button so the player can return.
    /// </summary>
    public static IEnumerator OnIAP()
    {
        if ( CGame.Level != eLevel.Garage ) {
            if ( GUI_2D.Instance.Get<GUI_Store>() == null ) {
                yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowStore(2) );
                GUI_2D.Instance.Get<GUI_Store>().SetBackButtonVisible( true );
            }
        } else if ( GUI_2D.Instance.Get<GUI_Store>() == null ) {
            if ( GarageSounds.instance != null ) {
                GarageSounds.instance.Mute_Sounds( true );
            }
            yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.ShowStore( 2 ) );
        }
    }

    /// <summary>
    /// Wraps GUI_2D's CloseAll so it can be awaited with yield from the static event coroutines.
    /// </summary>
    public static IEnumerator CloseAll()
    {
        yield return GUI_2D.Instance.StartCoroutine( GUI_2D.Instance.CloseAll() );
    }
    #endregion

    #region TOOLS
    /// <summary>
    /// Any value other than none re-parents the highlight under that button, so it follows the
    /// button when UpdatePositions moves it. For profile, the highlight is parented but pushed to z
    /// 1000, while none hides it entirely.
    /// </summary>
    public void SetSelection( eIndex buttonIdx )
    {
        buttonSelection.gameObject.SetActive( ( (int) buttonIdx >= 0 ) );

        if ( buttonIdx != eIndex.none ) {
            buttonSelection.transform.parent = menuButtons[(int) buttonIdx].transform;
        }
        if ( buttonIdx != eIndex.none && buttonIdx != eIndex.profile ) {
            buttonSelection.transform.localPosition = new Vector3( 0, 0, 0.1f );
        }
        else {
            buttonSelection.transform.localPosition = new Vector3( 0, 0, 1000f );
        }

        // Layout runs after re-parenting, so the highlight takes the width of the slots from the
        // current screen width.
        UpdatePositions();

        RefreshBadges();
    }

    /// <summary>
    /// Guards against a missing badge object at that index. It returns whether the count is
    /// positive, whether or not a badge exists.
    /// </summary>
    private bool SetBadge( eIndex buttonIdx, int cnt )
    {
        if ( buttonIdx != eIndex.none && menuButtonBadges[(int) buttonIdx] != null ) {
            menuButtonBadges[(int) buttonIdx].gameObject.SetActive( cnt > 0 );
        }

        return cnt > 0;
    }
    #endregion
}
