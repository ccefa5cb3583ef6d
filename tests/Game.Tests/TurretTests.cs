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
	public void TheTurretShootsWhereTheFingerAimsAndEachKillPaysItsCoinsButAnIdleOneIsOverrun()
	{
		GameLogic gl = Scenes.StartLevel(9);
		GameObject fire = gl.hud.btn_turret_fire.gameObject;
		int coins = User.Params[RewardType.coin];

		// Straight ahead: the two zombies in the lane's middle.
		for (int i = 0; i < 50 && gl.Kills < 2; i++)
		{
			Host.Run(0.1f);
			Host.Tap(fire);
		}

		Assert.Equal(2, gl.Kills);
		// A finger dragged right on the fire button turns the turret: a little, to the fat zombie at the lane's right
		// edge, then further, to the zombie beside the lane.
		Host.Drag(fire, 40f, 0f);
		for (int i = 0; i < 50 && gl.Kills < 3; i++)
		{
			Host.Run(0.1f);
			Host.Tap(fire);
		}
		Assert.Equal(3, gl.Kills);
		Host.Drag(fire, 150f, 0f);
		while (gl.State == GameLogic.eState.inprogress)
		{
			Host.Run(0.1f);
			Host.Tap(fire);
		}
		Assert.Equal(4, gl.Kills);
		Assert.Equal(1f, gl.vehicle._actualArmor);
		Assert.Equal(GameLogic.eState.turretFinished, gl.State);
		Host.Run(4f);
		GUI_Results_Turret results = GUI_2D.Instance.Get<GUI_Results_Turret>();
		Assert.NotNull(results);
		Assert.Equal(coins + 4 * 10, User.Params[RewardType.coin]);

		// The completed panel's continue goes back to the garage (restart sits on the failed panel).
		Host.Tap(results.btn_continue.gameObject);
		Scenes.StepUntil(() => SceneManager.GetActiveScene().buildIndex == 1);

		// Played again without firing, the two fat zombies in the lane take the turret's armour: the failed panel's
		// restart plays the level again from its start screen.
		Host.Run(3f);
		gl = Scenes.StartFromMap();
		for (int i = 0; i < 30 && GUI_2D.Instance.Get<GUI_Results_Turret>() == null; i++)
			Host.Run(1f);
		Assert.Equal(GameLogic.eState.endedArmor, gl.State);
		results = GUI_2D.Instance.Get<GUI_Results_Turret>();
		Host.Run(2f);
		Assert.True(results.goFailed.activeSelf);
		Host.Tap(results.btn_restart.gameObject);
		Scenes.StepUntil(() => GameLogic.Instance != gl && GUI_2D.Instance.Get<GUI_StartGame>() != null);
		Host.Run(1f);
		Host.Tap(GUI_2D.Instance.Get<GUI_StartGame>().btn_start.gameObject);
		Host.Run(1f);
		Assert.Equal(GameLogic.eState.inprogress, GameLogic.Instance.State);
		Assert.Equal(9, GameLogic.Instance.gameMode.levelID);
	}
}
