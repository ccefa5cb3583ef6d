/*
 * Maps each named eZZSprite value to a place inside a texture atlas, stored as a tiling size and
 * an integer coordinate pair. The table is a static dictionary that InitDatas fills on the first
 * GetData call and that every later call reuses. GetData is the only public way in: it triggers
 * the fill, returns null for none and otherwise returns the one shared ZZSpriteData object kept
 * for that key. Coordinate pairs repeat between the hundred-numbered blocks of the enum, so a pair
 * alone does not identify a sprite; the enum value and its tiling go with it.
 */
using UnityEngine;
using System.Collections.Generic;

//Contains data about sprites (for AtlasSprite.cs)
public class ZZSpriteData
{
	//List of atlases
	public static string[] atlases = { "Icons_64px", "Icons_64px_2", "Icons_128px", "Icons_128px_2", "MapBadges", "MapBadges_2" };

	//Main list of sprites
	public enum eZZSprite
	{
		/// <summary>
		/// Default value of any eZZSprite field or array element. It gets no table entry: GetData
		/// returns null for it before any lookup.
		/// </summary>
		none 							= 0,
		/// <summary>
		/// Every member has an explicit value, so adding or removing one never renumbers the rest.
		/// The dictionary is keyed by the enum itself, so the order of members here does not affect
		/// lookups. This first block runs from 1 to 57.
		/// </summary>
		cash_small						= 1,
		gold_small						= 2,
		icon_settings					= 3,
		icon_leaderboard				= 4,
		icon_ranking					= 5,
		icon_upgrade					= 6,
		icon_customization				= 7,
		icon_cards						= 8,
		
		/// <summary>
		/// Values 9 to 13 sit in the table at (1, 0) to (1, 4), just after icon_cards at (0, 7).
		/// </summary>
		stat_speed						= 9,
		stat_handling					= 10,
		stat_armor						= 11,
		stat_fuel						= 12,
		stat_beast						= 13,
		
		/// <summary>
		/// These continue the row of the stat entries, from (1, 5) to (1, 7), and icon_distance
		/// then opens the next row at (2, 0).
		/// </summary>
		icon_daily						= 14,
		icon_info						= 15,
		icon_plus						= 16,
		icon_distance					= 17,
		
		/// <summary>
		/// From choose_no at (2, 1), the table advances one cell per member, and the second number
		/// wraps from 7 back to 0 as the first grows. This runs up to icon_gamecenter at (5, 4).
		/// </summary>
		choose_no						= 18,
		choose_yes						= 19,
		arrow							= 20,
		icon_cloudsync					= 21,
		icon_video						= 22,
		icon_share						= 23,
		icon_map						= 24,
		icon_music						= 25,
		icon_sounds						= 26,
		icon_notifications				= 27,
		icon_credits					= 28,
		button_close					= 29,
		icon_weapon						= 30,
		icon_garage						= 31,
		icon_profile					= 32,
		icon_store						= 33,
		icon_weapon2					= 34,
		icon_pause						= 35,
		noti_badge						= 36,
		icon_gore						= 37,
		icon_nitro_glow					= 38,
		icon_weapon_glow				= 39,
		icon_trailer					= 40,
		icon_upgrade2					= 41,
		icon_languages					= 42,
		icon_controls					= 43,
		icon_quality					= 44,
		icon_gamecenter					= 45,

		/// <summary>
		/// Values 46 to 57 fill rows 6 and 7 of the first block. doubleCash is at (6, 0) and
		/// challengeTicket at (6, 2), so the coordinates do not follow the values one to one here.
		/// </summary>
		doubleCash						= 46,
		challengeTicket					= 47,
		time_duration					= 48,
		enduranceTicket					= 49,
		zombieMark						= 50,
		zombieAttack					= 51,
		icon_facebook					= 52,
		icon_skull						= 53,
		icon_video2						= 54,
		noti_badge2						= 55,
		icon_lock						= 56,
		icon_check						= 57,

		/// <summary>
		/// Second block, starting at 100. Its first entry is at (0, 0), the same pair as cash_small
		/// in the first block, so a pair is only distinct within a block.
		/// </summary>
		missionType_noMission			=100,
		missionType_distance			=101,
		missionType_general				=102,
		missionType_score				=103,
		missionType_kill				=104,
		missionType_killZombie			=105,
		missionType_location			=106,
		missionType_hitObject			=107,
		missionType_skill				=108,

		/// <summary>
		/// Fifteen small tokens, 109 to 123, fill (2, 0) to (3, 6) in order: upgrade, customize and
		/// buy for cars, then upgrade and buy for weapons, each as bronze, silver and gold.
		/// </summary>
		token_car_upgrade_bronze_small	=109,
		token_car_upgrade_silver_small	=110,
		token_car_upgrade_gold_small	=111,
		token_car_customize_bronze_small=112,
		token_car_customize_silver_small=113,
		token_car_customize_gold_small	=114,
		token_car_buy_bronze_small		=115,
		token_car_buy_silver_small		=116,
		token_car_buy_gold_small		=117,
		token_weapon_upgrade_bronze_small=118,
		token_weapon_upgrade_silver_small=119,
		token_weapon_upgrade_gold_small	=120,
		token_weapon_buy_bronze_small	=121,
		token_weapon_buy_silver_small	=122,
		token_weapon_buy_gold_small		=123,
		
		/// <summary>
		/// Values 124 to 129 come after the tokens in the enum, but they sit in the table at (1, 1)
		/// to (1, 6), straight after missionType_skill at (1, 0).
		/// </summary>
		icon_forge						=124,
		icon_token						=125,
		icon_ticket						=126,
		icon_timer						=127,
		icon_inventory					=128,
		icon_screenshot					=129,

		/// <summary>
		/// Third block, starting at 200. Most entries here use tiling 0.125 × 0.125. A few use 0.25
		/// in one or both axes, such as doubleCash_big, iap_cash_3, iap_cash_4 and the entry at
		/// 253.
		/// </summary>
		cash_big						=200,
		gold_big						=201,
		fuel							=202,
		armor							=203,		

		/// <summary>
		/// doubleCash_big uses tiling 0.25 × 0.25 at (3, 1). The other three entries in this group
		/// stay at 0.125, at (0, 5) to (0, 7).
		/// </summary>
		doubleCash_big					=204,
		upgrade_cooldown				=205,
		icon_video_big					=206,
		upgrade_ammo					=207,
		
		/// <summary>
		/// Seven part categories and upgrade_damage fill row 1 of this block, from (1, 0) to (1,
		/// 7).
		/// </summary>
		part_category_window			=208,
		part_category_wheels			=209,
		part_category_side				=210,
		part_category_paint				=211,
		part_category_hood				=212,
		part_category_frontbumper		=213,
		part_category_backbumper		=214,
		upgrade_damage					=215,
		
		/// <summary>
		/// These are in row 2 of this block. mysterybox_ruby jumps to (2, 5), so platina at (2, 3)
		/// and ruby are not neighbours.
		/// </summary>
		mysterybox_bronze				=216,
		mysterybox_silver				=217,
		mysterybox_gold					=218,
		mysterybox_platina				=219,
		mysterybox_ruby				=220,
		mysterybox_diamond				=221,
		mysterybox_disabled				=222,
		
		/// <summary>
		/// The control types take (3, 0) to (3, 2). Their pairs are also used by iap_cash_4 and
		/// doubleCash_big in this block, but with a larger tiling.
		/// </summary>
		controltype_touch_twoside		=223,
		controltype_touch_oneside		=224,
		controltype_tilt				=225,
		
		/// <summary>
		/// The quality levels and icon_upgrade_big take (3, 3) to (3, 7) at tiling 0.125.
		/// </summary>
		quality_low						=226,
		quality_med						=227,
		quality_high					=228,
		quality_ultra					=229,
		icon_upgrade_big				=230,
		
		/// <summary>
		/// Placed at (4, 7), after the iap_gold and league entries that sit earlier in row 4.
		/// </summary>
		iap_noads						=231,
		
		/// <summary>
		/// Four entries with three tilings: 1 at (5, 0) and 2 at (5, 1) use 0.125; 3 repeats (5, 1)
		/// at 0.25 × 0.125; 4 is at (3, 0) at 0.25 × 0.25.
		/// </summary>
		iap_cash_1						=232,
		iap_cash_2						=233,
		iap_cash_3						=234,
		iap_cash_4						=235,
		
		/// <summary>
		/// iap_gold_1 to iap_gold_4 take (4, 0) to (4, 3), and tutorial_pointer follows at (4, 4).
		/// </summary>
		iap_gold_1						=236,
		iap_gold_2						=237,
		iap_gold_3						=238,
		iap_gold_4						=239,
		tutorial_pointer				=240,

		/// <summary>
		/// Value 241 follows tutorial_pointer, and its cell (4, 5) follows tutorial_pointer's cell
		/// too.
		/// </summary>
		iap_gold_5						=241,
		
		/// <summary>
		/// The leagues are not in one row: bronze is at (4, 6), silver, gold and ruby at (5, 5) to
		/// (5, 7), and diamond at (6, 4).
		/// </summary>
		league_bronze					=242,
		league_silver					=243,
		league_gold						=244,
		league_ruby					=245,
		league_diamond					=246,
		challengeTicket_big				=247,
		enduranceTicket_big				=248,
		/// <summary>
		/// The four timer tickets are at (6, 6), (6, 7), (7, 4) and (7, 5), so they wrap past the
		/// end of row 6.
		/// </summary>
		timerTicket_0					=249,
		timerTicket_1					=250,
		timerTicket_2					=251,
		timerTicket_3					=252,
		gardemex_logo						=253,

		/// <summary>
		/// Fourth block, starting at 300. Its first entry is at (0, 1); nothing in this block is
		/// given (0, 0).
		/// </summary>
		btn_turret_reload				=300,
		icon_loading					=301,

		/// <summary>
		/// The three beastmode entries take (0, 3) to (0, 5), and btn_turret_fire follows at (0,
		/// 6).
		/// </summary>
		btn_beastmode_bg				=302,
		btn_beastmode_fg				=303,
		btn_beastmode_progress			=304,

		btn_turret_fire					=305,

		/// <summary>
		/// btn_turret_weapon uses tiling 0.25 × 0.125 at (1, 0). The next entry, ammo_rifle, is at
		/// (1, 2).
		/// </summary>
		btn_turret_weapon			=306,
		ammo_rifle						=307,
		ammo_shotgun					=308,
		ammo_minigun					=309,

		/// <summary>
		/// marker is at (1, 5), the last cell used in row 1 of this block.
		/// </summary>
		marker							=310,
		
		/// <summary>
		/// Big tokens 311 to 325 use the same coordinates, (2, 0) to (3, 6), and the same order as
		/// the small tokens 109 to 123. They differ only by being in a different block.
		/// </summary>
		token_car_upgrade_bronze_big	=311,
		token_car_upgrade_silver_big	=312,
		token_car_upgrade_gold_big		=313,
		token_car_customize_bronze_big	=314,
		token_car_customize_silver_big	=315,
		token_car_customize_gold_big	=316,
		token_car_buy_bronze_big		=317,
		token_car_buy_silver_big		=318,
		token_car_buy_gold_big			=319,
		token_weapon_upgrade_bronze_big	=320,
		token_weapon_upgrade_silver_big	=321,
		token_weapon_upgrade_gold_big	=322,
		token_weapon_buy_bronze_big		=323,
		token_weapon_buy_silver_big		=324,
		token_weapon_buy_gold_big		=325,

		/// <summary>
		/// The car categories and VIP buttons fill (4, 0) to (4, 7). icon_car_category_special, at
		/// 334, is placed at (3, 7), just before that row.
		/// </summary>
		icon_car_category_sport			=326,
		icon_car_category_pickup		=327,
		icon_car_category_muscle		=328,
		icon_car_category_hotrod		=329,
		icon_car_category_bg			=330,
		icon_vip_button_back			=331,
		icon_vip_button_front			=332,
		icon_vip_button_back_locked		=333,
		icon_car_category_special		=334,
		
		/// <summary>
		/// The weapon categories take (5, 0) to (5, 2), and icon_vip_badge follows at (5, 3).
		/// </summary>
		icon_weapon_category_rifle		=335,
		icon_weapon_category_shotgun	=336,
		icon_weapon_category_minigun	=337,
		
		icon_vip_badge					=338,
		
		/// <summary>
		/// The five sizes, from s to xxl, take (6, 0) to (6, 4).
		/// </summary>
		mysterybox_s  					=339,
		mysterybox_m 					=340,
		mysterybox_l  					=341,
		mysterybox_xl  					=342,
		mysterybox_xxl 					=343,

		/// <summary>
		/// Fifth block, starting at 400. The badges use tiling 0.25 × 0.25, with both numbers of
		/// each pair between 0 and 3. Each vehicle has three consecutive values in the order
		/// Locked, Selected, Active.
		/// </summary>
		MapBadge_Hotrod_Locked			=400,
		MapBadge_Hotrod_Selected		=401,
		MapBadge_Hotrod_Active			=402,
		MapBadge_MuscleCar_Locked		=403,
		MapBadge_MuscleCar_Selected		=404,
		MapBadge_MuscleCar_Active		=405,

		/// <summary>
		/// Pickup and SportCar continue the same order in the table. Pickup goes from (1, 2) to (2,
		/// 0), and SportCar from (2, 1) to (2, 3).
		/// </summary>
		MapBadge_Pickup_Locked			=406,
		MapBadge_Pickup_Selected		=407,
		MapBadge_Pickup_Active			=408,
		MapBadge_SportCar_Locked		=409,
		MapBadge_SportCar_Selected		=410,
		MapBadge_SportCar_Active		=411,

		/// <summary>
		/// The Turret badges take (3, 0) to (3, 2) at 0.25 × 0.25.
		/// </summary>
		MapBadge_Turret_Locked			=412,
		MapBadge_Turret_Selected		=413,
		MapBadge_Turret_Active			=414,
		/// <summary>
		/// Mapbadge_Complete is written with a lowercase b. Unlike the badges above, it uses tiling
		/// 0.125 × 0.125, at (6, 6).
		/// </summary>
		Mapbadge_Complete				=415,

		/// <summary>
		/// The three panel states also use tiling 0.125, at (6, 7), (7, 6) and (7, 7).
		/// </summary>
		MapBadge_Panel_selected			=416,
		MapBadge_Panel_Active			=417,
		MapBadge_Panel_Inactive			=418,

		/// <summary>
		/// Sixth block, starting at 500. These use the same 0.25 tiling and the same pairs (0, 0)
		/// to (0, 2) as the Hotrod badges at 400.
		/// </summary>
		MapBadge_Special_Locked			=500,
		MapBadge_Special_Selected		=501,
		MapBadge_Special_Active			=502,

	}
	
	//Material rendering modes
	public enum eZZSpriteRenderMode
	{
		/// <summary>
		/// Explicit 0, so AlphaBlended is what a field of this enum holds when nothing is assigned.
		/// </summary>
		AlphaBlended=0,
		/// <summary>
		/// Explicit 1. Nothing in the sprite table stores a render mode.
		/// </summary>
		Additive=1,
	}
	
	//Dictionary of sprite data
	static Dictionary<eZZSprite, ZZSpriteData> spriteDatas;
	
	//Texture coords
	public Vector2 tiling = new Vector2 (0.125f, 0.125f);
	/// <summary>
	/// Both fields are public and mutable. GetData hands out the same instance for a key every
	/// time, so a caller that writes to tiling or coord changes that sprite for every later caller.
	/// The initializer on tiling is always replaced by the constructor. In the table, coord holds
	/// whole numbers from 0 to 7, and entries with tiling 0.25 × 0.25 keep both numbers within 0 to
	/// 3.
	/// </summary>
	public Vector2 coord;
	
	//Constructor
	public ZZSpriteData(Vector2 _tiling, Vector2 _coord) {
		// Vector2 is a struct, so both arguments are copied by value. Later changes to the
		// caller's vectors do not reach this object.
		tiling = _tiling;
		// No range check is made. Any pair is stored as given.
		coord = _coord;		
	}

	//Init datas
	static void InitDatas() {
		
		//Setup dictionary
		if (spriteDatas == null) {
			// The dictionary is assigned before any entry is added. From this point, any call that
			// finds the field non-null takes the early return below.
			spriteDatas = new Dictionary<eZZSprite, ZZSpriteData> ();
		} else {
			// This guard lets GetData call InitDatas on every lookup. Without it, a second run
			// would call Dictionary.Add with keys that are already present and throw
			// ArgumentException.
			return;
		}

		//Setup sprites

		spriteDatas.Add (eZZSprite.cash_small,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 0)));
		// Each Add takes an enum key, and a repeated key throws ArgumentException. A new sprite
		// therefore needs one new enum member and exactly one Add. Tiling 0.125 is one eighth, and
		// the pairs in this block go from (0, 0) to (0, 7), then (1, 0).
		spriteDatas.Add (eZZSprite.gold_small,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 1)));
		spriteDatas.Add (eZZSprite.icon_settings,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 2)));
		spriteDatas.Add (eZZSprite.icon_leaderboard,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 3)));
		spriteDatas.Add (eZZSprite.icon_ranking,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 4)));
		spriteDatas.Add (eZZSprite.icon_upgrade,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 5)));
		spriteDatas.Add (eZZSprite.icon_customization,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 6)));
		spriteDatas.Add (eZZSprite.icon_cards,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 7)));
		
		// The stat entries take (1, 0) to (1, 4), one cell per value from 9 to 13.
		spriteDatas.Add (eZZSprite.stat_speed,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 0)));
		spriteDatas.Add (eZZSprite.stat_handling,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 1)));
		spriteDatas.Add (eZZSprite.stat_armor,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 2)));
		spriteDatas.Add (eZZSprite.stat_fuel,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 3)));
		spriteDatas.Add (eZZSprite.stat_beast,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 4)));
		
		spriteDatas.Add (eZZSprite.icon_daily,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 5)));
		spriteDatas.Add (eZZSprite.icon_info,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 6)));
		spriteDatas.Add (eZZSprite.icon_plus,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 7)));
		
		// Alone on its row start at (2, 0). choose_no follows at (2, 1).
		spriteDatas.Add (eZZSprite.icon_distance,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 0)));
		
		spriteDatas.Add (eZZSprite.choose_no,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 1)));
		spriteDatas.Add (eZZSprite.choose_yes,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 2)));
		spriteDatas.Add (eZZSprite.arrow,						new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 3)));
		spriteDatas.Add (eZZSprite.icon_cloudsync,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 4)));
		spriteDatas.Add (eZZSprite.icon_video,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 5)));
		spriteDatas.Add (eZZSprite.icon_share,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 6)));
		spriteDatas.Add (eZZSprite.icon_map,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 7)));
		
		// icon_music opens row 3 at (3, 0). The run continues without gaps up to icon_gamecenter
		// at (5, 4).
		spriteDatas.Add (eZZSprite.icon_music,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 0)));
		spriteDatas.Add (eZZSprite.icon_sounds,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 1)));
		spriteDatas.Add (eZZSprite.icon_notifications,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 2)));
		spriteDatas.Add (eZZSprite.icon_credits,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 3)));
		spriteDatas.Add (eZZSprite.button_close,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 4)));
		spriteDatas.Add (eZZSprite.icon_weapon,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 5)));
		spriteDatas.Add (eZZSprite.icon_garage,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 6)));
		spriteDatas.Add (eZZSprite.icon_profile,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 7)));
		
		spriteDatas.Add (eZZSprite.icon_store,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 0)));
		spriteDatas.Add (eZZSprite.icon_weapon2,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 1)));
		spriteDatas.Add (eZZSprite.icon_pause,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 2)));
		spriteDatas.Add (eZZSprite.noti_badge,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 3)));
		spriteDatas.Add (eZZSprite.icon_gore,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 4)));
		spriteDatas.Add (eZZSprite.icon_nitro_glow,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 5)));
		spriteDatas.Add (eZZSprite.icon_weapon_glow,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 6)));
		spriteDatas.Add (eZZSprite.icon_trailer,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 7)));
		
		spriteDatas.Add (eZZSprite.icon_upgrade2,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (5, 0)));
		spriteDatas.Add (eZZSprite.icon_languages,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (5, 1)));
		spriteDatas.Add (eZZSprite.icon_controls,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (5, 2)));
		spriteDatas.Add (eZZSprite.icon_quality,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (5, 3)));
		spriteDatas.Add (eZZSprite.icon_gamecenter,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (5, 4)));
		
		// (6, 1) is skipped: doubleCash is at (6, 0) and challengeTicket at (6, 2).
		spriteDatas.Add (eZZSprite.doubleCash,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 0)));
		spriteDatas.Add (eZZSprite.challengeTicket,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 2)));
		spriteDatas.Add (eZZSprite.time_duration,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 3)));
		spriteDatas.Add (eZZSprite.enduranceTicket,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 4)));
		spriteDatas.Add (eZZSprite.zombieMark,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 5)));
		spriteDatas.Add (eZZSprite.zombieAttack,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 6)));
		spriteDatas.Add (eZZSprite.icon_facebook,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 7)));
		
		// Row 7 of the first block holds five entries, from (7, 0) to (7, 4).
		spriteDatas.Add (eZZSprite.icon_skull,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (7, 0)));
		spriteDatas.Add (eZZSprite.icon_video2,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (7, 1)));
		spriteDatas.Add (eZZSprite.noti_badge2,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (7, 2)));
		spriteDatas.Add (eZZSprite.icon_lock,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (7, 3)));
		spriteDatas.Add (eZZSprite.icon_check,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (7, 4)));

		// Second block: the coordinates restart at (0, 0), the same pair as cash_small above.
		spriteDatas.Add (eZZSprite.missionType_noMission,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 0)));
		spriteDatas.Add (eZZSprite.missionType_distance,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 1)));
		spriteDatas.Add (eZZSprite.missionType_general,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 2)));
		spriteDatas.Add (eZZSprite.missionType_score,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 3)));
		spriteDatas.Add (eZZSprite.missionType_kill,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 4)));
		spriteDatas.Add (eZZSprite.missionType_killZombie,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 5)));
		spriteDatas.Add (eZZSprite.missionType_location,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 6)));
		spriteDatas.Add (eZZSprite.missionType_hitObject,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 7)));
		// The ninth mission type wraps to the next row, at (1, 0).
		spriteDatas.Add (eZZSprite.missionType_skill,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 0)));

		// The small tokens run from (2, 0) to (3, 6) in enum order.
		spriteDatas.Add (eZZSprite.token_car_upgrade_bronze_small,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 0)));
		spriteDatas.Add (eZZSprite.token_car_upgrade_silver_small,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 1)));
		spriteDatas.Add (eZZSprite.token_car_upgrade_gold_small,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 2)));
		spriteDatas.Add (eZZSprite.token_car_customize_bronze_small,new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 3)));
		spriteDatas.Add (eZZSprite.token_car_customize_silver_small,new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 4)));
		spriteDatas.Add (eZZSprite.token_car_customize_gold_small,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 5)));
		spriteDatas.Add (eZZSprite.token_car_buy_bronze_small,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 6)));
		spriteDatas.Add (eZZSprite.token_car_buy_silver_small,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 7)));
		spriteDatas.Add (eZZSprite.token_car_buy_gold_small,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 0)));
		spriteDatas.Add (eZZSprite.token_weapon_upgrade_bronze_small,new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 1)));
		spriteDatas.Add (eZZSprite.token_weapon_upgrade_silver_small,new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 2)));
		spriteDatas.Add (eZZSprite.token_weapon_upgrade_gold_small, new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 3)));
		spriteDatas.Add (eZZSprite.token_weapon_buy_bronze_small,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 4)));
		spriteDatas.Add (eZZSprite.token_weapon_buy_silver_small,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 5)));
		spriteDatas.Add (eZZSprite.token_weapon_buy_gold_small,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 6)));

		// These six fill (1, 1) to (1, 6) of the second block, after missionType_skill.
		spriteDatas.Add (eZZSprite.icon_forge,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 1)));
		spriteDatas.Add (eZZSprite.icon_token,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 2)));
		spriteDatas.Add (eZZSprite.icon_ticket,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 3)));
		spriteDatas.Add (eZZSprite.icon_timer,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 4)));
		spriteDatas.Add (eZZSprite.icon_inventory,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 5)));
		spriteDatas.Add (eZZSprite.icon_screenshot,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 6)));

		// Third block: the coordinates restart at (0, 0) with cash_big.
		spriteDatas.Add (eZZSprite.cash_big,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 0)));
		spriteDatas.Add (eZZSprite.gold_big,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 1)));
		spriteDatas.Add (eZZSprite.fuel,						new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 2)));
		spriteDatas.Add (eZZSprite.armor,						new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 3)));
		
		// Same pair, (3, 1), as controltype_touch_oneside below. The two entries differ only in
		// tiling: 0.25 × 0.25 here against 0.125 × 0.125 there.
		spriteDatas.Add (eZZSprite.doubleCash_big,				new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (3, 1)));
		spriteDatas.Add (eZZSprite.upgrade_cooldown,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 5)));
		spriteDatas.Add (eZZSprite.icon_video_big,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 6)));
		spriteDatas.Add (eZZSprite.upgrade_ammo,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 7)));
		
		spriteDatas.Add (eZZSprite.part_category_window,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 0)));
		spriteDatas.Add (eZZSprite.part_category_wheels,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 1)));
		spriteDatas.Add (eZZSprite.part_category_side,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 2)));
		spriteDatas.Add (eZZSprite.part_category_paint,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 3)));
		spriteDatas.Add (eZZSprite.part_category_hood,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 4)));
		spriteDatas.Add (eZZSprite.part_category_frontbumper,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 5)));
		spriteDatas.Add (eZZSprite.part_category_backbumper,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 6)));
		spriteDatas.Add (eZZSprite.upgrade_damage,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 7)));
		
		// mysterybox_ruby below goes to (2, 5), after platina at (2, 3).
		spriteDatas.Add (eZZSprite.mysterybox_bronze,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 0)));
		spriteDatas.Add (eZZSprite.mysterybox_silver,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 1)));
		spriteDatas.Add (eZZSprite.mysterybox_gold,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 2)));
		spriteDatas.Add (eZZSprite.mysterybox_platina,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 3)));
		spriteDatas.Add (eZZSprite.mysterybox_ruby,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 5)));
		spriteDatas.Add (eZZSprite.mysterybox_diamond,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 6)));
		spriteDatas.Add (eZZSprite.mysterybox_disabled,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 7)));
		
		// These three pairs are also used by iap_cash_4, (3, 0), and doubleCash_big, (3, 1), with
		// a larger tiling.
		spriteDatas.Add (eZZSprite.controltype_touch_twoside,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 0)));
		spriteDatas.Add (eZZSprite.controltype_touch_oneside,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 1)));
		spriteDatas.Add (eZZSprite.controltype_tilt,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 2)));
		
		spriteDatas.Add (eZZSprite.quality_low,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 3)));
		spriteDatas.Add (eZZSprite.quality_med,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 4)));
		spriteDatas.Add (eZZSprite.quality_high,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 5)));
		spriteDatas.Add (eZZSprite.quality_ultra,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 6)));
		spriteDatas.Add (eZZSprite.icon_upgrade_big,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 7)));
		
		// iap_noads takes (4, 7), the last cell of row 4, after the gold and league entries below.
		spriteDatas.Add (eZZSprite.iap_noads,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 7)));
		
		spriteDatas.Add (eZZSprite.iap_cash_1,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (5, 0)));
		spriteDatas.Add (eZZSprite.iap_cash_2,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (5, 1)));
		// Same coord as iap_cash_2, but with tiling 0.25 × 0.125. Only the tiling tells the two
		// entries apart.
		spriteDatas.Add (eZZSprite.iap_cash_3,					new ZZSpriteData (new Vector2 (0.25f, 0.125f), new Vector2 (5, 1)));
		// Tiling 0.25 × 0.25 at (3, 0), the same pair as controltype_touch_twoside.
		spriteDatas.Add (eZZSprite.iap_cash_4,					new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (3, 0)));
		
		spriteDatas.Add (eZZSprite.iap_gold_1,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 0)));
		spriteDatas.Add (eZZSprite.iap_gold_2,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 1)));
		spriteDatas.Add (eZZSprite.iap_gold_3,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 2)));
		spriteDatas.Add (eZZSprite.iap_gold_4,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 3)));
		spriteDatas.Add (eZZSprite.tutorial_pointer,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 4)));

		spriteDatas.Add (eZZSprite.iap_gold_5,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 5)));
		
		// league_bronze continues row 4 at (4, 6). The other leagues move on to rows 5 and 6.
		spriteDatas.Add (eZZSprite.league_bronze,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 6)));
		spriteDatas.Add (eZZSprite.league_silver,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (5, 5)));
		spriteDatas.Add (eZZSprite.league_gold,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (5, 6)));
		spriteDatas.Add (eZZSprite.league_ruby,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (5, 7)));
		spriteDatas.Add (eZZSprite.league_diamond,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 4)));
		spriteDatas.Add (eZZSprite.challengeTicket_big,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (5, 4)));
		spriteDatas.Add (eZZSprite.enduranceTicket_big,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 5)));
		// The timer tickets wrap from (6, 7) to (7, 4), skipping the cell (7, 3) that the logo
		// below takes.
		spriteDatas.Add (eZZSprite.timerTicket_0,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 6)));
		spriteDatas.Add (eZZSprite.timerTicket_1,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 7)));
		spriteDatas.Add (eZZSprite.timerTicket_2,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (7, 4)));
		spriteDatas.Add (eZZSprite.timerTicket_3,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (7, 5)));
		// Tiling 0.25 × 0.125 at (7, 3).
		spriteDatas.Add (eZZSprite.gardemex_logo,				new ZZSpriteData (new Vector2 (0.25f, 0.125f), new Vector2 (7, 3)));

		// Fourth block: btn_turret_reload is at (0, 1), and (0, 0) gets no entry in this block.
		spriteDatas.Add (eZZSprite.btn_turret_reload,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 1)));
		spriteDatas.Add (eZZSprite.icon_loading,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 2)));
		
		spriteDatas.Add (eZZSprite.btn_beastmode_bg,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 3)));
		spriteDatas.Add (eZZSprite.btn_beastmode_fg,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 4)));
		spriteDatas.Add (eZZSprite.btn_beastmode_progress,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 5)));
		
		spriteDatas.Add (eZZSprite.btn_turret_fire,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (0, 6)));
		
		// Tiling 0.25 × 0.125 at (1, 0). ammo_rifle follows at (1, 2), not at (1, 1).
		spriteDatas.Add (eZZSprite.btn_turret_weapon,			new ZZSpriteData (new Vector2 (0.25f, 0.125f), new Vector2 (1, 0)));
		spriteDatas.Add (eZZSprite.ammo_rifle,					new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 2)));
		spriteDatas.Add (eZZSprite.ammo_shotgun,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 3)));
		spriteDatas.Add (eZZSprite.ammo_minigun,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 4)));
		
		spriteDatas.Add (eZZSprite.marker,						new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (1, 5)));
		
		// The same coordinates as the small tokens 109 to 123, but under the keys of the fourth
		// block.
		spriteDatas.Add (eZZSprite.token_car_upgrade_bronze_big,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 0)));
		spriteDatas.Add (eZZSprite.token_car_upgrade_silver_big,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 1)));
		spriteDatas.Add (eZZSprite.token_car_upgrade_gold_big,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 2)));
		spriteDatas.Add (eZZSprite.token_car_customize_bronze_big,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 3)));
		spriteDatas.Add (eZZSprite.token_car_customize_silver_big,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 4)));
		spriteDatas.Add (eZZSprite.token_car_customize_gold_big,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 5)));
		spriteDatas.Add (eZZSprite.token_car_buy_bronze_big,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 6)));
		spriteDatas.Add (eZZSprite.token_car_buy_silver_big,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (2, 7)));
		spriteDatas.Add (eZZSprite.token_car_buy_gold_big,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 0)));
		spriteDatas.Add (eZZSprite.token_weapon_upgrade_bronze_big,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 1)));
		spriteDatas.Add (eZZSprite.token_weapon_upgrade_silver_big,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 2)));
		spriteDatas.Add (eZZSprite.token_weapon_upgrade_gold_big,	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 3)));
		spriteDatas.Add (eZZSprite.token_weapon_buy_bronze_big,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 4)));
		spriteDatas.Add (eZZSprite.token_weapon_buy_silver_big,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 5)));
		spriteDatas.Add (eZZSprite.token_weapon_buy_gold_big,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 6)));


		// Row 4 of the fourth block, from sport at (4, 0) to icon_vip_button_back_locked at (4,
		// 7).
		spriteDatas.Add (eZZSprite.icon_car_category_sport,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 0)));
		spriteDatas.Add (eZZSprite.icon_car_category_pickup,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 1)));
		spriteDatas.Add (eZZSprite.icon_car_category_muscle,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 2)));
		spriteDatas.Add (eZZSprite.icon_car_category_hotrod,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 3)));
		spriteDatas.Add (eZZSprite.icon_car_category_bg,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 4)));
		spriteDatas.Add (eZZSprite.icon_vip_button_back,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 5)));
		spriteDatas.Add (eZZSprite.icon_vip_button_front,				new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 6)));
		spriteDatas.Add (eZZSprite.icon_vip_button_back_locked,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (4, 7)));
		// Placed at (3, 7), the cell after token_weapon_buy_gold_big, although it is listed after
		// the row 4 entries.
		spriteDatas.Add (eZZSprite.icon_car_category_special,		    new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (3, 7)));
		

		// icon_weapon_category_rifle, shotgun and minigun take (5, 0) to (5, 2), and
		// icon_vip_badge follows at (5, 3).
		spriteDatas.Add (eZZSprite.icon_weapon_category_rifle,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (5, 0)));
		spriteDatas.Add (eZZSprite.icon_weapon_category_shotgun,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (5, 1)));
		spriteDatas.Add (eZZSprite.icon_weapon_category_minigun,		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (5, 2)));
		
		spriteDatas.Add (eZZSprite.icon_vip_badge,						new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (5, 3)));
		
		// The five mystery box sizes take (6, 0) to (6, 4) of the fourth block.
		spriteDatas.Add (eZZSprite.mysterybox_s,						new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 0)));
		spriteDatas.Add (eZZSprite.mysterybox_m,						new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 1)));
		spriteDatas.Add (eZZSprite.mysterybox_l,						new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 2)));
		spriteDatas.Add (eZZSprite.mysterybox_xl, 						new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 3)));
		spriteDatas.Add (eZZSprite.mysterybox_xxl, 						new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 4)));

		// Fifth block, with tiling 0.25 × 0.25. The pairs run (0, 0) to (0, 3), then (1, 0), so
		// here the second number wraps after 3 and not after 7. Fifteen badges take (0, 0) to (3,
		// 2).
		spriteDatas.Add (eZZSprite.MapBadge_Hotrod_Locked,		new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (0, 0)));
		spriteDatas.Add (eZZSprite.MapBadge_Hotrod_Selected,	new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (0, 1)));
		spriteDatas.Add (eZZSprite.MapBadge_Hotrod_Active,		new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (0, 2)));
		spriteDatas.Add (eZZSprite.MapBadge_MuscleCar_Locked,	new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (0, 3)));
		spriteDatas.Add (eZZSprite.MapBadge_MuscleCar_Selected,	new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (1, 0)));
		spriteDatas.Add (eZZSprite.MapBadge_MuscleCar_Active,	new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (1, 1)));
		spriteDatas.Add (eZZSprite.MapBadge_Pickup_Locked,		new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (1, 2)));
		spriteDatas.Add (eZZSprite.MapBadge_Pickup_Selected,	new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (1, 3)));
		spriteDatas.Add (eZZSprite.MapBadge_Pickup_Active,		new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (2, 0)));
		spriteDatas.Add (eZZSprite.MapBadge_SportCar_Locked,	new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (2, 1)));
		spriteDatas.Add (eZZSprite.MapBadge_SportCar_Selected,	new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (2, 2)));
		spriteDatas.Add (eZZSprite.MapBadge_SportCar_Active,	new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (2, 3)));
		spriteDatas.Add (eZZSprite.MapBadge_Turret_Locked,		new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (3, 0)));
		spriteDatas.Add (eZZSprite.MapBadge_Turret_Selected,	new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (3, 1)));
		spriteDatas.Add (eZZSprite.MapBadge_Turret_Active,		new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (3, 2)));
		// Switches back to tiling 0.125 at (6, 6). The panel entries below also use 0.125, at (6,
		// 7), (7, 6) and (7, 7).
		spriteDatas.Add (eZZSprite.Mapbadge_Complete,			new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 6)));

		spriteDatas.Add (eZZSprite.MapBadge_Panel_selected, 	new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (6, 7)));
		spriteDatas.Add (eZZSprite.MapBadge_Panel_Active, 		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (7, 6)));
		spriteDatas.Add (eZZSprite.MapBadge_Panel_Inactive, 		new ZZSpriteData (new Vector2 (0.125f, 0.125f), new Vector2 (7, 7)));

		// Sixth block: the pairs (0, 0) to (0, 2) at 0.25 tiling are the same as the Hotrod badges
		// at 400 to 402.
		spriteDatas.Add (eZZSprite.MapBadge_Special_Locked,		new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (0, 0)));
		spriteDatas.Add (eZZSprite.MapBadge_Special_Selected,	new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (0, 1)));
		spriteDatas.Add (eZZSprite.MapBadge_Special_Active,		new ZZSpriteData (new Vector2 (0.25f, 0.25f), new Vector2 (0, 2)));

}

	//Get sprite data
	public static ZZSpriteData GetData(eZZSprite sprite) {
		// InitDatas runs before the none check, so even GetData(none) fills the table. Any value
		// with no entry makes the dictionary indexer throw KeyNotFoundException, for example an
		// int cast to eZZSprite that is not one of the members. Every named member except none has
		// an entry. For example, GetData(eZZSprite.icon_map) returns the object with tiling
		// (0.125, 0.125) and coord (2, 7).
		InitDatas ();
		
		//None? (return nothing)
		if (sprite == eZZSprite.none)
			return null;
		
		//Ok!
		return ZZSpriteData.spriteDatas[sprite];
	}
}
