/*
 * Drives story levels through Host frames and taps, then checks GameLogic's state, distance,
 * score, fuel, kills and the menus and progress a run leaves behind. The last tests check raycasts
 * and trigger callbacks on bare colliders built by Box. xUnit builds a new RunTests for each test,
 * so the constructor's reset and user values come before every one. Play advances whole seconds
 * and dismisses the in-game tutorial as it goes. StepUntil is used where the moment an event
 * happens is not fixed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// A story run in the start's Mission scene, and the plain physics it rests on.
public class RunTests
{
	/// <summary>
	/// Every test starts from reset scenes with an avatar set and the age at 30.
	/// </summary>
	public RunTests()
	{
		Scenes.Reset();
		User.IsAvatarSet = true;
		User.Age = 30;
	}

	// Runs the frames for that many seconds, tapping OK on the controls tutorial as a player would.
	static void Play(float seconds)
	{
		// The counter is an int compared with a float, so a fractional time rounds up. Play(2.5f)
		// runs steps for i = 0, 1 and 2, which is three seconds.
		for (int i = 0; i < seconds; i++)
		{
			Host.Run(1f);
			// The lookup comes after each second, so a tutorial that appears mid-run is dismissed
			// within one step. A null result skips the tap.
			GUI_TutorialIngame tutorial = Object.FindObjectOfType<GUI_TutorialIngame>();
			if (tutorial != null) Host.Tap(tutorial.btn_ok.gameObject);
		}
	}

	[Fact]
	public void TierOneLevelOneIsPlayedToTheResults()
	{
		// The welcome tutorial is marked complete before level 1 starts.
		User.ForceCompleteTutorial(MenuTutorial.eID.welcome);
		GameLogic gl = Scenes.StartLevel(1);
		Play(15f);
		Assert.Equal(GameLogic.eState.inprogress, gl.State);
		Assert.True(gl.DistanceReal > 100f && gl.Score > 0f);
		Assert.True(gl.vehicle._actualFuel < gl.vehicle.maxFuel);
		// Fifteen seconds leave the run in progress with fuel already used, and forty more must
		// end it by fuel.
		Play(40f);
		Assert.Equal(GameLogic.eState.endedFuel, gl.State);
		Assert.True(gl.Kills > 0);
		Assert.NotNull(Object.FindObjectOfType<GUI_Results>());
		// The level's objectives (its distance first) counted during play.
		Assert.True(MissionSystem.GetLevel(eTier.tier1, 1).missionParams[0] > 0f);
	}

	[Fact]
	public void AnArmourDeathPastTheUnlockLevelIsRevivedForGold()
	{
		Scenes.PastTutorials();
		// Gold is set to exactly one revive's price, so the check after the revive can expect
		// zero.
		User.Params[RewardType.gold] = GameDatas.REVIVE_GOLD_1;
		// The level is one past the revive unlock level.
		GameLogic gl = Scenes.StartLevel(GameDatas.REVIVE_UNLOCKLEVEL.levelID + 1);
		Play(4f);
		// Adding minus the current armor brings armor to zero, and one 0.1 s step lets the state
		// switch to endedArmor.
		gl.AddArmor(-gl.vehicle._actualArmor);
		Host.Run(0.1f);
		Assert.Equal(GameLogic.eState.endedArmor, gl.State);
		// The offer takes taps once it has shown.
		Scenes.StepUntil(() => GUI_2D.Instance.Get<GUI_Revive>() is GUI_Revive r && r.isShown && r.inputEnabled);
		Host.Tap(GUI_2D.Instance.Get<GUI_Revive>().compGold.btn.gameObject);
		Host.Run(2f);

		Assert.Equal(GameLogic.eState.inprogress, gl.State);
		Assert.Equal(0, User.Params[RewardType.gold]);
		// After the revive the car must gain more than 10 units of z in one second and still have
		// a road under it.
		float z = gl.vehicle.transform.position.z;
		Host.Run(1f);
		Assert.True(gl.vehicle.transform.position.z > z + 10f);
		Assert.NotNull(gl.roadGenerator.GetRoad(gl.vehicle.transform.position.z));
	}

	[Fact]
	public void AtTheTwentyEighthPlayALostRunsContinueAsksForARatingAndCloseGoesOnToTheStartScreen()
	{
		Scenes.PastTutorials();
		// At 27, this run makes the play count 28, which the last assert checks.
		User.PlayCount = 27;
		GameLogic gl = Scenes.StartLevel(2);
		Play(4f);
		gl.AddArmor(-gl.vehicle._actualArmor);
		Scenes.StepUntil(() => GUI_2D.Instance.Get<GUI_Results>() is GUI_Results r && r.btn_continue.gameObject.activeSelf && r.inputEnabled);
		Host.Tap(GUI_2D.Instance.Get<GUI_Results>().btn_continue.gameObject);
		Scenes.StepUntil(() => GUI_2D.Instance.Get<GUI_RateNowPopup>() is GUI_RateNowPopup p && p.inputEnabled);

		Host.Tap(GUI_2D.Instance.Get<GUI_RateNowPopup>().btn_close.gameObject);
		Scenes.StepUntil(() => GUI_2D.Instance.Get<GUI_StartGame>() != null);
		Assert.Null(GUI_2D.Instance.Get<GUI_Results>());
		Assert.Equal(28, User.PlayCount);
	}

	[Fact]
	public void AJumperBesideTheLaneGrabsTheCarAndRidesInTheSlotOnItsSide()
	{
		Scenes.PastTutorials();
		GameLogic gl = Scenes.StartLevel(7);
		// From level 7 the pattern's jumper stands left of the lane the car drives in (x -5 against 2.5): it jumps into
		// the left slot.
		ZombieSlot[] slots = gl.vehicle.vehicleModel.zombieSlots;
		RoadObject_ZombieJumper jumper = null;
		// Polls up to 40 quarter-second steps (10 s) for a jumper whose parent carries a
		// ZombieSlot, meaning it has attached to a slot.
		for (int i = 0; i < 40 && jumper == null; i++)
		{
			Host.Run(0.25f);
			jumper = Object.FindObjectsOfType<RoadObject_ZombieJumper>().FirstOrDefault(z => z.transform.parent.GetComponent<ZombieSlot>() != null);
		}
		Assert.NotNull(jumper);
		Assert.Same(jumper, slots[0].GetZombie());
		// It lands on the slot and rides there with the car.
		Host.Run(1.5f);
		Assert.Same(slots[0].transform, jumper.transform.parent);
		// A zero local position means it sits exactly on the slot's transform.
		Assert.Equal(Vector3.zero, jumper.transform.localPosition);
	}

	[Fact]
	public void ACoinTheCarDrivesIntoIsCollectedAndLeavesTheRoad()
	{
		Scenes.PastTutorials();
		GameLogic gl = Scenes.StartLevel(1);
		// The first power-up found on level 1 must be a coin, and after one coin is collected that
		// same object is inactive.
		RoadObject_PowerUp coin = Object.FindObjectOfType<RoadObject_PowerUp>();
		Assert.Equal(RoadObject.eRoadObjectType.powerup_coin, coin.type);
		Scenes.StepUntil(() => gl.CoinsCollected == 1);
		Assert.False(coin.isActive);
	}

	[Fact]
	public void ACarDrivenOverARampLandsAndCountsOneJump()
	{
		Scenes.PastTutorials();
		// Tier-1 level 3's third objective is to jump; past the first roads a ramp lies in the car's lane.
		GameLogic gl = Scenes.StartLevel(3);
		// The Jump mission's index in missions also indexes missionParams, where its count is
		// kept.
		int jumps = gl.gameMode.missions.FindIndex(m => m.type == Mission.eType.Jump);
		VehiclePhysics car = gl.vehicle.vehiclePhysics;
		// One full jump means first being airborne above y 2, then grounded again.
		Scenes.StepUntil(() => !car.IsGrounded && car.transform.position.y > 2f);
		Scenes.StepUntil(() => car.IsGrounded);
		Assert.Equal(1f, gl.gameMode.missionParams[jumps]);
		// The run's end hands its jumps to the Jump achievements.
		gl.AddArmor(-gl.vehicle._actualArmor);
		Scenes.StepUntil(() => Object.FindObjectOfType<GUI_Results>() != null);
		Assert.Equal(1f, AchievementSystem.GetAvailableAchievements().Find(a => a.type == eAchievement.Jump_Level1).currentValue);
	}

	/// <summary>
	/// Builds a collider on a new GameObject at the given position and layer. A BoxCollider's
	/// default size is one unit.
	/// </summary>
	static BoxCollider Box(string name, Vector3 position, int layer)
	{
		BoxCollider box = new GameObject(name).AddComponent<BoxCollider>();
		box.transform.position = position;
		box.gameObject.layer = layer;
		return box;
	}

	[Fact]
	public void RaycastHitsTheNearestBoxOnTheMasksLayers()
	{
		Box("road", new Vector3(0f, 0f, 5f), 10);
		BoxCollider far = Box("far", new Vector3(0f, 0f, 10f), 11);
		Ray ray = new Ray(new Vector3(0f, 0f, -5f), Vector3.forward);

		// The mask 1 << 11 selects only layer 11, so the nearer box on layer 10 is skipped. From z
		// -5 the ray meets the far box's face at 10 - 0.5 = 9.5.
		Assert.True(Physics.Raycast(ray, out RaycastHit hit, 100f, 1 << 11));
		Assert.Same(far, hit.collider);
		Assert.Equal(9.5f, hit.point.z, 3);
		// A 9-unit reach from z -5 ends at z 4, short of the face at 9.5, so nothing is hit.
		Assert.False(Physics.Raycast(ray, out hit, 9f, 1 << 11));
	}

	sealed class Counter : MonoBehaviour
	{
		/// <summary>
		/// Counts trigger callbacks so the test can check each is sent only once.
		/// </summary>
		public int enters, exits;
		void OnTriggerEnter(Collider c) { enters++; }
		void OnTriggerExit(Collider c) { exits++; }
	}

	[Fact]
	public void TriggerEnterIsSentOnceWhileABodyOverlapsAndExitWhenItLeaves()
	{
		BoxCollider trigger = Box("trigger", Vector3.zero, 0);
		trigger.isTrigger = true;
		Counter counter = trigger.gameObject.AddComponent<Counter>();
		// The body moves along z at 3 units per second through the trigger; enters must stay at
		// one while it overlaps and exits reach one after it leaves.
		Rigidbody body = Box("body", new Vector3(0f, 0f, -2f), 0).gameObject.AddComponent<Rigidbody>();
		body.velocity = Vector3.forward * 3f;

		Host.Run(1f);
		Assert.Equal(1, counter.enters);
		Assert.Equal(0, counter.exits);
		Host.Run(1f);
		Assert.Equal(1, counter.enters);
		Assert.Equal(1, counter.exits);
	}
}
