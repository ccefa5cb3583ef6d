/// <summary>
/// Declares enumerations for vehicles, vehicle abilities, vehicle parameters, weapon collections
/// and weapon sound modes; the abilities and parameters enumerations end with MAX, whose value
/// equals the number of members before it.
/// </summary>
public enum eVehicle
{
	mustang,
	apc,
	musclecar,
	camaro,
	pickup,
	hotrod,
	hotrod2,
	ferrari,
	delorean,
	pickup2,
	max,

	/// <summary>
	/// Special vehicles restart numbering at 101, so special_pickup_2 is 105 and Infinus 106, while
	/// max stays 10.
	/// </summary>
	special_mustang = 101,
	special_hotrod,
	special_camaro,
	special_pickup,
	special_pickup_2,
	Infinus
}

public enum eVehicleAbilities
{
	None, //- no effects are active

	// incremental bonuses
	BeastmodeTime,
	BeastmodeSpeed,
	ExtraCash,
	ExtraScore,
	HighSpeed,
	JumperResist,
	HitResist,
	BarrierResist,
	ExplosiveResist,
	ComboTime,
	Handling,
	Speed,
	
	MAX //- indicates the last index

}

public enum eVehicleParameters
{
	resist,
	handling,
	armor,
	fuel,
	speed,
	beastmode,
	ammo,

	MAX //- indicates the last index
}

public enum eWeaponCollection
{
	none,
	rifle,
	minigun,
	shotgun,
	rocket
}

public enum eWeaponSoundMode
{
	Loop,
	Shots
}
