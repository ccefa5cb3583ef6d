/*
 * Holds the game-wide enums: service choices for social, analytics, store and ad platforms,
 * purchasable products, error codes, rewards, vehicle parts and their placements, timers, tiers,
 * modes and events. Many values are explicit and grouped in hundreds or thousands, so a category
 * can be told by its range. Where values are implicit they follow declaration order, and inserting
 * an entry renumbers every entry after it. Each lowercase max member equals the count of the
 * entries before it, and MIN_ and MAX_ members bound a range.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Editor is 0, so a field of this type reads Editor until something assigns it.
/// </summary>
public enum eSocialAdapter
{
	Editor,
	Facebook,
	GooglePlayServices,
	GameCenter,
	GameCircle,
}

public enum eAnalytics
{
	Editor,
	Flurry,
}

public enum eStore
{
	AppStore,
	GooglePlay,
	Amazon,
	WindowsPhone,
	Mac,
	Steam,
	Samsung,
	SlideMe,
	Yandex,
	GetJar,
	PlayStation,
	XBox
}

public enum eAdNetwork
{
	Editor,
	UnityAds,
	Chartboost,
	AdColony,
	AppLovin,
	Vungle
}

/// <summary>
/// Product entries are implicit and run from 0 (gold_pack_1) to 25 (bundle_tier_100), so inserting
/// one renumbers all later products.
/// </summary>
public enum eIAP
{
	gold_pack_1,
	gold_pack_2,
	gold_pack_3,
	gold_pack_4,

	coin_pack_1,
	coin_pack_2,
	coin_pack_3,
	coin_pack_4,

	noAds,

	offer_mix_pack_1,
	offer_mix_pack_2,
	offer_mix_pack_3,

	offer_vehicle_pack_mustang,
	offer_vehicle_pack_hotrod,
	offer_vehicle_pack_pickup,
	offer_vehicle_pack_camaro,
	offer_vehicle_pack_pickup_early,

	doubleCash_timer_1,
	doubleCash_timer_2,

	permanent_pack,

	bundle_tier_10,
	bundle_tier_20,
	bundle_tier_25,
	bundle_tier_35,
	bundle_tier_50,
	bundle_tier_100,

	/// <summary>
	/// Pinned at 100, so the entries after it continue from there: watch_video_coin is 101 and
	/// offer_noads is 105.
	/// </summary>
	none = 100,

	watch_video_coin,
	watch_video_gold,
	watch_video_challenge_ticket,
	watch_video_endurance_ticket,

	offer_noads,

	/// <summary>
	/// Conversion entries run from 301 to 315 in the order vehicle, vehicle upgrade, vehicle parts,
	/// weapon, weapon upgrade, each bronze, silver, gold. RewardType numbers its tokens in another
	/// order and in blocks of 20, so casting a value of one does not give the matching member of
	/// the other.
	/// </summary>
	convert_token_vehicle_bronze = 301,
	convert_token_vehicle_silver,
	convert_token_vehicle_gold,
	convert_token_vehicle_upgrade_bronze,
	convert_token_vehicle_upgrade_silver,
	convert_token_vehicle_upgrade_gold,
	convert_token_vehicle_parts_bronze,
	convert_token_vehicle_parts_silver,
	convert_token_vehicle_parts_gold,
	convert_token_weapon_bronze,
	convert_token_weapon_silver,
	convert_token_weapon_gold,
	convert_token_weapon_upgrade_bronze,
	convert_token_weapon_upgrade_silver,
	convert_token_weapon_upgrade_gold

}
public enum eLevel
{
	Splash,
	Garage,
	Mission,
}

/// <summary>
/// Codes are sparse (0, 9 to 14, 17 to 22). Casting an unnamed number such as 15 still gives a
/// value, and ToString then returns the digits, not a name.
/// </summary>
public enum eErrorCodes
{
	unknown = 0,
	invalidDbUser = 9,
	connectionError = 10,
	collectionNotFound = 11,
	userNotFound = 12,
	duplicateUser = 13,
	userDataCannotUpdate = 14,
	commandNotFound = 17,
	invalidGamecenterID = 18,
	gameDataCannotUpdate = 19,
	cannotInsertUser = 20,
	groupNotFound = 21,
	invalidCheckSum = 22
}

/// <summary>
/// max is 4, the number of entries from me to character3, so it fits as an array size or loop
/// bound.
/// </summary>
public enum eCharacterId
{
	me,
	character1,
	character2,
	character3,
	max,
}

public enum eAmbientSound
{
	desert = 0,
	city,
	forest,
	night,
	forest_fog,
	tunnel
}

public enum eMenuTutorialId
{
	none = 0,
}

/// <summary>
/// Twenty-five achievements with three levels each fill 0 to 74 in triples, so value / 3 picks the
/// achievement and value % 3 + 1 the level. Revive_Level2 is 13, which gives achievement 4
/// (counting from 0) and level 2.
/// </summary>
public enum eAchievement
{
   Kill_Zombie_Level1,
   Kill_Zombie_Level2,
   Kill_Zombie_Level3,
   Shoot_Zombie_Level1,
   Shoot_Zombie_Level2,
   Shoot_Zombie_Level3,
   UseTimerCards_Level1,
   UseTimerCards_Level2,
   UseTimerCards_Level3,
   Reach_Combo_Level1,
   Reach_Combo_Level2,
   Reach_Combo_Level3,
   Revive_Level1,
   Revive_Level2,
   Revive_Level3,
   ScrapeOffGrabber_Level1,
   ScrapeOffGrabber_Level2,
   ScrapeOffGrabber_Level3,
   Saw_Zombie_Level1,
   Saw_Zombie_Level2,
   Saw_Zombie_Level3,
   Jump_Level1,
   Jump_Level2,
   Jump_Level3,
   Overburst_Level1,
   Overburst_Level2,
   Overburst_Level3,
   ShootBarrels_Level1,
   ShootBarrels_Level2,
   ShootBarrels_Level3,
   KillCrusher_Level1,
   KillCrusher_Level2,
   KillCrusher_Level3,
   KillStriker_Level1,
   KillStriker_Level2,
   KillStriker_Level3,
   KillZombiesAfterDeath_Level1,
   KillZombiesAfterDeath_Level2,
   KillZombiesAfterDeath_Level3,
   BeastMode_Level1,
   BeastMode_Level2,
   BeastMode_Level3,
   JumpToZombies_Level1,
   JumpToZombies_Level2,
   JumpToZombies_Level3,
   Challenge_Level1,
   Challenge_Level2,
   Challenge_Level3,
   Endurance_Level1,
   Endurance_Level2,
   Endurance_Level3,
   MultiKill_Level1,
   MultiKill_Level2,
   MultiKill_Level3,
   HeadShot_Level1,
   HeadShot_Level2,
   HeadShot_Level3,
   LuckyRide_Level1,
   LuckyRide_Level2,
   LuckyRide_Level3,
   DestroyBarriers_Level1,
   DestroyBarriers_Level2,
   DestroyBarriers_Level3,
   BuyCustomParts_Level1,
   BuyCustomParts_Level2,
   BuyCustomParts_Level3,
   BuyAmmo_Level1,
   BuyAmmo_Level2,
   BuyAmmo_Level3,
   Explorer_Level1,
   Explorer_Level2,
   Explorer_Level3,
   DestroyBuses_Level1,
   DestroyBuses_Level2,
   DestroyBuses_Level3,
   /// <summary>
   /// None sits at 10000, far past the 75 real entries, so achievements added before it do not
   /// reach its value.
   /// </summary>
   None = 10000,	
}

/// <summary>
/// Values are implicit, so a _Green variant is not a fixed distance from its plain form; pair them
/// by name.
/// </summary>
public enum eParticle
{
	Explosion,
	ZombieHit,
	BarrierHit,
	CarHit,
	CarLanding,
	ZombiHitSmall,
	StrikerExplosion,
	MyCarExplosion,
	BarrelExplosion,
	FireCarAfterDeath,
	FireCarAfterStriker,
	ExplosionRocketLauncher,
	ZombieSlice_left,
	ZombieSlice_right,
	ZombieSawing_left,
	ZombieSawing_right,
	Zombie_Shot,
	Zombie_Shot_Green,
	ZombieHit_Green,
	ZombiHitSmall_Green,
	StrikerExplosion_Green,
	ZombieSlice_left_Green,
	ZombieSlice_right_Green,
	Zombie_HeadShot,
	Zombie_HeadBlood,
	Zombie_Shot_Turret,
	Zombie_Shot_Turret_Green,
	Turret_BulletGroundHit,
	Zombie_Exploded_Turret,
	Zombie_Exploded_Turret_Green,
	Zombie_HeadShot_Green,
}

public enum eTokenType
{
	none,
	vehicle,
	vehicleUpgrade,
	vehiclePart,
	weapon,
	weaponUpgrade,
}

/// <summary>
/// none is -1 so that 0 can be a real reward, coin; the default value of a RewardType field is
/// therefore coin, not none.
/// </summary>
public enum RewardType
{
	none = -1,
	
	coin = 0,
	gold,
	vehicle,
	weapon,

	challengeTicket,
	noAds,
	doubleCoin,
	enduranceTicket, // 7
	timerTicket0,
	timerTicket1,
	timerTicket2,
	timerTicket3, // 11
	doubleCoinTime,
	specialVehicle,
	mysteryBox,

	/// <summary>
	/// Ammo rewards take 100 to 103.
	/// </summary>
	ammo_minigun = 100,
	ammo_shotgun,
	ammo_rocket,
	ammo_rifle,

	/// <summary>
	/// Tokens use one block of 20 per family, with bronze, silver and gold at +0, +1 and +2, from
	/// 201 for vehicles to 281 for vehicle parts. (value - 201) / 20 gives the family and the
	/// remainder gives the grade: token_vehicle_upgrade_silver is 222, giving 1 and 1.
	/// </summary>
	token_vehicle_bronze = 201,
	token_vehicle_silver,
	token_vehicle_gold,
	token_vehicle_upgrade_bronze = 221,
	token_vehicle_upgrade_silver,
	token_vehicle_upgrade_gold,
	token_weapon_bronze = 241,
	token_weapon_silver,
	token_weapon_gold,
	token_weapon_upgrade_bronze = 261,
	token_weapon_upgrade_silver,
	token_weapon_upgrade_gold,
	token_vehicle_parts_bronze = 281,
	token_vehicle_parts_silver,
	token_vehicle_parts_gold,

	tier = 801,
	forge = 802,

	/// <summary>
	/// Game mode rewards are a thousand apart, at 1001, 2001 and 3001.
	/// </summary>
	gameMode_endurance = 1001,
	gameMode_challenge = 2001,
	gameMode_explore = 3001,
}

public enum eLootSize
{
	tiny = 0,
	small = 1,
	average = 2,
	big = 3,
	epic = 4,
}

/// <summary>
/// max is 3, the count of control schemes before it.
/// </summary>
public enum eControl
{
	touch,
	tilt,
	touch2,
	max,
}

public enum eCharacter3DType
{
	garage,	
	mission1,	
	mission2,	
	missionDialog,	
}

public enum eLayer
{
	Road = 0,
	RoadObject = 1,
}

/// <summary>
/// stock is 0, and the twelve graded tiers follow in threes: low 1 to 3, medium 4 to 6, high 7 to
/// 9, ultra 10 to 12.
/// </summary>
public enum ePriceTier
{
	stock = 0,
	low1,
	low2,
	low3,
	medium1,
	medium2,
	medium3,
	high1,
	high2,
	high3,
	ultra1,
	ultra2,
	ultra3,
}

/// <summary>
/// max is 4, the count of quality levels, and it keeps that value only while it stays last.
/// </summary>
public enum eQuality 
{
	low = 0,
	medium,
	high,
	ultra,
	max,
}
public enum eFont 
{
	None,
	Font1,
	Font2,
}

/// <summary>
/// Each part family has its own base: paints from 1, wheels 401, front bumpers 801, back bumpers
/// 1001, roofs 1201, tops 1401, sides 1601, windows 1801, weapons 2001 and turrets 2501. Within a
/// family, each later entry is the previous one plus 1.
/// </summary>
public enum ePartType
{
    none = 0,
	
	paint_mustang_01_stock = 1,
	paint_mustang_02,
	paint_mustang_03,
	paint_mustang_04,
	paint_mustang_05,
	paint_mustang_06,
	paint_mustang_07,
	paint_mustang_08,
	paint_mustang_09,
	
	paint_musclecar_01_stock = 10,
	paint_musclecar_02,
	paint_musclecar_03,
	paint_musclecar_04,
	paint_musclecar_05,
	paint_musclecar_06,
	paint_musclecar_07,
	paint_musclecar_08,
	
	paint_hotrod_01_stock = 18,
	paint_hotrod_02,
	paint_hotrod_03,
	paint_hotrod_04,
	paint_hotrod_05,
	paint_hotrod_06,
	paint_hotrod_07,
	paint_hotrod_08,

	paint_pickup_01_stock = 26,
	paint_pickup_02,
	paint_pickup_03,
	paint_pickup_04,
	paint_pickup_05,
	paint_pickup_06,
	paint_pickup_07,
	paint_pickup_08,

	paint_camaro_01_stock = 34,
	paint_camaro_02,
	paint_camaro_03,
	paint_camaro_04,
	paint_camaro_05,
	paint_camaro_06,
	paint_camaro_07,
	paint_camaro_08,

	/// <summary>
	/// 42 is the value counting already gives after paint_camaro_08 (41), so this only pins it;
	/// paints then run on to paint_delorean_06 at 71.
	/// </summary>
	paint_hotrod_09 = 42,
	paint_pickup_09,
	paint_pickup_10,
	paint_musclecar_09,
	paint_musclecar_10,
	paint_stock,
	
	paint_ratrod_01_stock,
	paint_ratrod_02,
	paint_ratrod_03,
	paint_ratrod_04, 
	paint_ratrod_05,
	paint_ratrod_06,
	
	paint_ferrari_01_stock,
	paint_ferrari_02,
	paint_ferrari_03,
	paint_ferrari_04,
	paint_ferrari_05,
	paint_ferrari_06,
	
	paint_powerwagon_01_stock,
	paint_powerwagon_02,
	paint_powerwagon_03,
	paint_powerwagon_04,
	paint_powerwagon_05,
	paint_powerwagon_06,
	
	paint_delorean_01_stock,
	paint_delorean_02,
	paint_delorean_03,
	paint_delorean_04,
	paint_delorean_05,
	paint_delorean_06,

	/// <summary>
	/// Wheels run from 401 to 406.
	/// </summary>
	wheel_stock = 401,
	wheel_1,
	wheel_2,
	wheel_3,
	wheel_4,
	wheel_5,

	front_bumper_1 = 801,
	front_bumper_2,
	front_bumper_3,
	front_bumper_mustang_stock,
	front_bumper_mustang_snowplow,
	front_bumper_mustang_bighorns,
	front_bumper_mustang_smallhorns,
	front_bumper_gat,
	front_bumper_camaro_blades,
	front_bumper_musclecar1,
	front_bumper_musclecar2,
	front_bumper_musclecar3,
	front_bumper_pickup_1,
	front_bumper_pickup_2,
	front_bumper_pickup_3,
	front_bumper_hotrod_1,
	front_bumper_hotrod_2,
	front_bumper_hotrod_3,
	
	/// <summary>
	/// 819 follows front_bumper_hotrod_3 at 818, so the number only pins it; front bumpers end at
	/// front_bumper_delorean_5, 850.
	/// </summary>
	front_bumper_stock = 819,
	front_bumper_mustang_5,
	front_bumper_camaro_2,
	front_bumper_camaro_3,
	front_bumper_camaro_4,
	front_bumper_camaro_5,
	front_bumper_pickup_4,
	front_bumper_pickup_5,
	front_bumper_musclecar4,
	front_bumper_musclecar5,
	front_bumper_hotrod_4,
	front_bumper_hotrod_5,
	
	front_bumper_ratrod_1,
	front_bumper_ratrod_2,
	front_bumper_ratrod_3,
	front_bumper_ratrod_4,
	front_bumper_ratrod_5,
	
	front_bumper_ferrari_1,
	front_bumper_ferrari_2,
	front_bumper_ferrari_3,
	front_bumper_ferrari_4,
	front_bumper_ferrari_5,
	
	front_bumper_powerwagon_1,
	front_bumper_powerwagon_2,
	front_bumper_powerwagon_3,
	front_bumper_powerwagon_4,
	front_bumper_powerwagon_5,

	front_bumper_delorean_1,
	front_bumper_delorean_2,
	front_bumper_delorean_3,
	front_bumper_delorean_4,
	front_bumper_delorean_5,

	back_bumper_1 = 1001,
	back_bumper_2,
	back_bumper_mustang_stock,
	back_bumper_mustang_01,
	back_bumper_mustang_02,
	back_bumper_mustang_03,
	back_bumper_mustang_04,
	back_bumper_camaro_01,
	back_bumper_camaro_02,
	back_bumper_camaro_03,
	back_bumper_musclecar_01,
	back_bumper_musclecar_02,
	back_bumper_musclecar_03,
	back_bumper_pickup_01,
	back_bumper_pickup_02,
	back_bumper_hotrod_01,
	back_bumper_hotrod_02,
	back_bumper_hotrod_03,
	
	/// <summary>
	/// 1019 follows back_bumper_hotrod_03 at 1018; back bumpers end at back_bumper_delorean_05,
	/// 1050.
	/// </summary>
	back_bumper_stock = 1019,
	back_bumper_camaro_04,
	back_bumper_camaro_05,
	back_bumper_pickup_03,
	back_bumper_pickup_04,
	back_bumper_pickup_05,
	back_bumper_musclecar_04,
	back_bumper_musclecar_05,
	back_bumper_mustang_05,
	back_bumper_hotrod_04,
	back_bumper_hotrod_05,
	
	back_bumper_ratrod_stock,
	back_bumper_ratrod_01,
	back_bumper_ratrod_02,
	back_bumper_ratrod_03,
	back_bumper_ratrod_04,
	back_bumper_ratrod_05,
	
	back_bumper_ferrari_01,
	back_bumper_ferrari_02,
	back_bumper_ferrari_03,
	back_bumper_ferrari_04,
	back_bumper_ferrari_05,
	
	back_bumper_powerwagon_01,
	back_bumper_powerwagon_02,
	back_bumper_powerwagon_03,
	back_bumper_powerwagon_04,
	back_bumper_powerwagon_05,

	back_bumper_delorean_01,
	back_bumper_delorean_02,
	back_bumper_delorean_03,
	back_bumper_delorean_04,
	back_bumper_delorean_05,

	roof_1 = 1201,
	roof_2,
	roof_mustang_01,
	roof_mustang_02,
	roof_mustang_bigengine,
	roof_mustang_smallengine,
	roof_mustang_tubes,
	roof_pickup_01,
	roof_camaro_01,
	roof_camaro_02,
	roof_camaro_03,
	roof_musclecar_smallengine,
	roof_musclecar_bigengine,
	roof_musclecar_tubes,
	roof_pickup_02,
	
	/// <summary>
	/// 1216 follows roof_pickup_02 at 1215; roofs end at roof_delorean_05, 1250.
	/// </summary>
	roof_stock = 1216,
	roof_pickup_03,
	roof_pickup_04,
	roof_pickup_05,
	roof_camaro_04,
	roof_camaro_05,
	roof_musclecar_04,
	roof_musclecar_05,

	roof_hotrod_stock,
	roof_hotrod_01,
	roof_hotrod_02,
	roof_hotrod_03,
	roof_hotrod_04,
	roof_hotrod_05,

	roof_ratrod_stock,
	roof_ratrod_01,
	roof_ratrod_02,
	roof_ratrod_03,
	roof_ratrod_04,
	roof_ratrod_05,
	
	roof_ferrari_01,
	roof_ferrari_02,
	roof_ferrari_03,
	roof_ferrari_04,
	roof_ferrari_05,
	
	roof_powerwagon_01,
	roof_powerwagon_02,
	roof_powerwagon_03,
	roof_powerwagon_04,
	roof_powerwagon_05,

	roof_delorean_01,
	roof_delorean_02,
	roof_delorean_03,
	roof_delorean_04,
	roof_delorean_05,

	top_1 = 1401,
	top_2,
	top_stock = 1403,
	
	side_mustang_1 = 1601,
	side_mustang_2,
	side_mustang_3,
	side_mustang_4,
	side_mustang_5,
	side_apc_1,
	side_apc_2,
	side_musclecar_1,
	side_musclecar_2,
	side_musclecar_3,
	side_musclecar_4,
	side_musclecar_5,
	side_pickup_1,
	side_pickup_2,
	side_pickup_3,
	side_pickup_4,
	side_pickup_5,
	side_hotrod_1,
	side_hotrod_2,
	side_hotrod_3,
	side_hotrod_4,
	
	/// <summary>
	/// 1622 follows side_hotrod_4 at 1621; sides end at side_delorean_05, 1650.
	/// </summary>
	side_musclecar_6 = 1622,
	side_stock,
	side_camaro_06,
	side_hotrod_5,
	side_camaro_01,
	side_camaro_02,
	side_camaro_03,
	side_camaro_04,
	side_camaro_05,
	
	side_ratrod_01,
	side_ratrod_02,
	side_ratrod_03,
	side_ratrod_04,
	side_ratrod_05,
	
	side_ferrari_01,
	side_ferrari_02,
	side_ferrari_03,
	side_ferrari_04,
	side_ferrari_05,
	
	side_powerwagon_01,
	side_powerwagon_02,
	side_powerwagon_03,
	side_powerwagon_04,
	side_powerwagon_05,

	side_delorean_01,
	side_delorean_02,
	side_delorean_03,
	side_delorean_04,
	side_delorean_05,
	
	window_mustang_01 = 1801,
	window_mustang_02,
	window_mustang_03,
	window_mustang_04,
	window_camaro_01,
	window_camaro_02,
	window_camaro_03,
	windows_musclecar_01,
	windows_musclecar_02,
	windows_musclecar_03,
	windows_pickup_01,
	windows_pickup_02,
	windows_pickup_03,
	window_stock,
	windows_hotrod_01,
	windows_hotrod_02,
	windows_hotrod_03,
	windows_hotrod_04,
	
	/// <summary>
	/// 1819 follows windows_hotrod_04 at 1818; windows end at windows_delorean_05, 1846.
	/// </summary>
	windows_camaro_04 = 1819,
	windows_camaro_05,
	windows_pickup_04,
	windows_pickup_05,
	windows_musclecar_04,
	windows_musclecar_05,
	window_mustang_05,
	windows_hotrod_05,
	
	windows_ratrod_01,
	windows_ratrod_02,
	windows_ratrod_03,
	windows_ratrod_04,
	windows_ratrod_05,
	
	windows_ferrari_01,
	windows_ferrari_02,
	windows_ferrari_03,
	windows_ferrari_04,
	windows_ferrari_05,
	
	windows_powerwagon_01,
	windows_powerwagon_02,
	windows_powerwagon_03,
	windows_powerwagon_04,
	windows_powerwagon_05,

	windows_delorean_01,
	windows_delorean_02,
	windows_delorean_03,
	windows_delorean_04,
	windows_delorean_05,

	/// <summary>
	/// MIN_WEAPON and MAX_WEAPON are exclusive bounds: only values strictly between them, 2001 to
	/// 2010, are weapons. A weapon added at 2011 would share MAX_WEAPON's value unless the bound
	/// moves.
	/// </summary>
	MIN_WEAPON = 2000,
	weapon_rifle = 2001,
	weapon_shotgun = 2002,
	weapon_minigun = 2003,
	weapon_rocket = 2004,
	weapon_rifle_02 = 2005,
	weapon_rifle_03 = 2006,
	weapon_shotgun_02 = 2007,
	weapon_shotgun_03 = 2008,
	weapon_minigun_02 = 2009,
	weapon_minigun_03 = 2010,
	MAX_WEAPON = 2011,

	/// <summary>
	/// The turret bounds follow the same exclusive scheme, and only 2501 lies strictly between 2500
	/// and 2502.
	/// </summary>
	MIN_TURRET = 2500,
	weapon_rifle_turret_arena = 2501,
	MAX_TURRET = 2502,
}

/// <summary>
/// FrontBumper is pinned at 4, so 3 has no name, and the rest follow up to Weapon at 10.
/// </summary>
public enum ePartPlacement
{
	Paint,
	Vinyl,
	Wheel,
	FrontBumper = 4,
	BackBumper,
	Roof,
	Top,
	Side,
	Window,
	Weapon,
}

/// <summary>
/// Every value is explicit, so reordering entries does not change their numbers.
/// </summary>
public enum eTimerType
{
    none = 0,

    car_fuel = 1,
    car_armor = 2,

    weapon_damage = 3,
    weapon_reload = 4,

    car_part = 5,
    explore = 6,

    car = 7,
    weapon = 8,

	special_offer = 9,

	double_cash = 10,
	forge = 11,
	daily_reward_box = 12,
	forge2 = 13,
	forge3 = 14,

	vipLevelUp = 15,
}

/// <summary>
/// story, mission and STORY are aliases of level (0). A switch cannot have case labels for both
/// level and an alias, and ToString on 0 may return any of the four names.
/// </summary>
public enum eLevelMode
{
    level,
    challenge,
    endurance,
	explore,
	story = level,
	mission = level,
	STORY = level,
}

/// <summary>
/// tier_MAX is 5 but tier5 is 6, so a test value &lt; tier_MAX admits tier1 to tier4 only.
/// </summary>
public enum eTier
{
    none = 0,
    tier1 = 1,
    tier2 = 2,
	tier3 = 3,
	tier4 = 4,
	tier_MAX = 5,
    tier5 = 6,

    /// <summary>
    /// Game mode tiers start at 101, and MAX at 104 is one past gm_explore.
    /// </summary>
    gm_endurance = 101,	
	gm_challenge = 102,
	gm_explore = 103,
	MAX = 104,
}

public enum eTriggerType
{
	building_smash = 0,
}

public enum RequirementType
{
	fuel = 0,
	armor,
	ammo,
	vehicle,
	damage,
	cooldown,
	weapon
}

/// <summary>
/// Implicit values run from car_upgrade at 1 to car_pickup2 at 32, and none stays 0.
/// </summary>
public enum eNewFeatureOnLevel
{
	none = 0,
	car_upgrade = 1,
	customization,
	beast_mode,
	car_mustang,
	car_hotrod,
	car_pickup,
	car_camaro,
	weapon_rifle,
	weapon_shotgun,
	weapon_machinegun,
	weapon_rocket,
	zombie_fat,
	zombie_fat_strong,
	zombie_jumper,
	zombie_jumper_strong,
	zombie_striker,
	zombie_striker_strong,
	road_tunnel,
	road_city,
	road_forest,
	gamemode_explore,
	gamemode_endurance,
	gamemode_challenge,
	weapon_rifle_2,
	weapon_rifle_3,
	weapon_shotgun_2,
	weapon_shotgun_3,
	weapon_machinegun_2,
	weapon_machinegun_3,
	car_ferrari,
	car_hotrod2,
	car_pickup2
}

/// <summary>
/// Values are implicit from StartExplore at 0 to Video_Impression at 41, so adding an event
/// anywhere but the end renumbers the ones after it.
/// </summary>
public enum eEvent
{
	StartExplore,
	LocalNotificationTouch,
	SelectAvatar,
	ChooseAge,
	UniqueName,
	LevelUp,
	LevelCompleted,
	ControlSelection,
	RewardedVideo,
	SetQuality,
	BuyNewCar,
	BuyNewWeapon,
	UpgradeCar,
	BuyPart,
	WeaponUpgrade,
	BuyAmmo,
	TimerUse,
	TimerFinish,
	Upgrade,
	BuyIAP,
	Offer,
	PlayEndurance,
	PlayChallenge,
	ChallengeComplete,
	CheckCustomization,
	SkipMission,
	MenuTutorial,
	BenchmarkStart,
	BenchmarkEnd,
	MysteryBoxOpen,
	FreeMysteryBox,
	SpendGold,
	StartForge,
	MissionCompleted,
	VideoInterstitial,
	LoggedIn,
	LoggedInFailed,
	Splash,
	IntroStarted,
	IntroEnded,
	LevelPassed,
	Video_Impression,
}
