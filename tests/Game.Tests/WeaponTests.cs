using System.Linq;
using UnityEngine;
using Xunit;

// A run with a bought weapon, fired from the HUD's weapon button through the start's Mission scene.
public class WeaponTests
{
	public WeaponTests()
	{
		Scenes.Reset();
		User.IsAvatarSet = true;
		User.Age = 30;
		Scenes.PastTutorials();
	}

	[Fact]
	public void TheBoughtShotgunShootsZombiesFromTheHudAndUsesItsAmmo()
	{
		User.AddWeapon(ePartType.weapon_shotgun);
		User.SelectedWeaponType = ePartType.weapon_shotgun;
		int ammo = User.GetAmmo(ePartType.weapon_shotgun);
		// Level 7 counts the zombies shot (ShootXZombies).
		GameLogic gl = Scenes.StartLevel(7);
		int shot = gl.gameMode.missions.FindIndex(m => m.type == Mission.eType.ShootXZombies);

		Host.Run(3f);
		Host.Tap(gl.hud.btn_weapon.gameObject);
		Host.Run(3f);
		Assert.True(gl.gameMode.missionParams[shot] > 0);
		Assert.Equal(ammo - 1, gl.vehicle.GetEquipedWeapon().magazines);
		Scenes.StepUntil(() => GUI_2D.Instance.Get<GUI_Results>() != null);
		Assert.Equal(ammo - 1, User.GetAmmo(ePartType.weapon_shotgun));
	}

	// The rifle fires straight down the road, and the car's lane has no zombie in its line: a finger
	// held on the left half first steers the car into the line of the zombies down the road's middle.
	[Fact]
	public void TheRifleFiredFromACarSteeredIntoAZombiesLineKillsIt()
	{
		User.AddWeapon(ePartType.weapon_rifle);
		User.SelectedWeaponType = ePartType.weapon_rifle;
		GameLogic gl = Scenes.StartLevel(7);
		int shot = gl.gameMode.missions.FindIndex(m => m.type == Mission.eType.ShootXZombies);

		Host.Run(3f);
		Host.Hold(0f, 0.2f);
		Host.Tap(gl.hud.btn_weapon.gameObject);
		Host.Run(3f);
		Assert.True(gl.gameMode.missionParams[shot] > 0);
	}
}
