/// <summary>
/// Weapon identifiers are valued 0 to 4 in declaration order, with All set apart at 8388607.
/// </summary>
public enum eWeapon
{
	Minigun,
	Shotgun,
	RocketLauncher,
	Rifle,
	Rifle_TurretArena,
	All = 8388607
}
