using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The turret arena (tier 1, level 9) played through the start's Mission scene.
public class TurretTests
{
	public TurretTests()
	{
		Scenes.Reset();
		User.IsAvatarSet = true;
		User.Age = 30;
		Scenes.PastTutorials();
	}

	[Fact]
	public void TheTurretShootsWhereTheFingerAimsAndEachKillPaysItsCoins()
	{
		GameLogic gl = Scenes.StartLevel(9);
		GameObject fire = gl.hud.btn_turret_fire.gameObject;
		int coins = User.Params[RewardType.coin];

		// Straight ahead: the two zombies in the lane.
		for (int i = 0; i < 50 && gl.Kills < 2; i++)
		{
			Host.Run(0.1f);
			Host.Tap(fire);
		}

		Assert.Equal(2, gl.Kills);
		// A finger dragged right on the fire button turns the turret to the zombie beside the lane.
		Host.Drag(fire, 190f, 0f);
		while (gl.State == GameLogic.eState.inprogress)
		{
			Host.Run(0.1f);
			Host.Tap(fire);
		}
		Assert.Equal(3, gl.Kills);
		Assert.Equal(GameLogic.eState.turretFinished, gl.State);
		Host.Run(4f);
		GUI_Results_Turret results = GUI_2D.Instance.Get<GUI_Results_Turret>();
		Assert.NotNull(results);
		Assert.Equal(coins + 3 * 10, User.Params[RewardType.coin]);

		// The completed panel's continue goes back to the garage (restart sits on the failed panel).
		Host.Tap(results.btn_continue.gameObject);
		Scenes.StepUntil(() => SceneManager.GetActiveScene().buildIndex == 1);
	}
}
