using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// What a finger, the keyboard and the phone do, as the start's commands do them: typed text, a drag,
// a finger held to steer, going to the background, the push token, and the intro left alone or skipped by a double tap.
public class InputTests
{
	public InputTests()
	{
		Scenes.Reset();
		User.IsAvatarSet = true;
		User.Age = 30;
	}

	// The name the server answers a login with (cmd 1004, as ServerCommunication.Login sends it).
	static string ServerName()
	{
		Hashtable data = null;
		ServerCommunication.Instance.AddParams("cmd", "1004");
		ServerCommunication.Instance.StartGameRequest(msg => data = (Hashtable)msg.data, null);
		Scenes.StepUntil(() => data != null);
		return (string)data["n"];
	}

	// First run: the player goes on as a guest and, on the avatar screen, types a name.
	[Fact]
	public void ANameTypedOnTheKeyboardReachesTheServerAndIsKept()
	{
		User.IsAvatarSet = false;
		Scenes.Garage();
		Scenes.StepUntil(() => GUI_2D.Instance.Get<GUI_ServerConnection>() != null);
		Host.Run(1f);
		GUI_ServerConnection connection = GUI_2D.Instance.Get<GUI_ServerConnection>();
		Host.Tap(connection.btn_login_guest.gameObject);
		Host.Run(1f);
		Host.Tap(connection.btn_login_guest_ok.gameObject);
		Scenes.StepUntil(() => GUI_2D.Instance.Get<GUI_AvatarSelection>() != null);
		Host.Run(1f);
		Host.Tap(GUI_2D.Instance.Get<GUI_AvatarSelection>().btn_change_name.gameObject);
		Assert.True(Host.Type("Zed"));
		Scenes.StepUntil(() => ServerName() == "Zed");

		// The next start loads the save again.
		User.Name = "";
		typeof(User).GetMethod("LoadData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
		Assert.Equal("Zed", User.Name);
	}

	[Fact]
	public void DraggingTheAgeListTo25TurnsGoreModeOn()
	{
		User.Age = -1;
		User.IsGoreModeEnabled = false;
		Scenes.Garage();
		Scenes.StepUntil(() => GUI_2D.Instance.Get<GUI_AgeVerification>() != null);
		Host.Run(1f);
		GUI_AgeVerification age = GUI_2D.Instance.Get<GUI_AgeVerification>();

		// From the row of age 12, thirteen rows up (a pixel moves the list a unit at 30 frames a second).
		Host.Drag(age.scrollList.gameObject, 0, 13);
		Host.Run(1f);
		// The row picked shows its age.
		Assert.Equal("25", age.scrollList.snapToObjects[age.scrollList.GetSnappedObjectIndex()].GetComponent<TextMesh>().text);
		Host.Tap(age.btn_continue.gameObject);

		Assert.Equal(25, User.Age);
		Assert.True(User.IsGoreModeEnabled);
	}

	// The intro, replayed from the options, once its subtitles show.
	static GUI_IntroSubtitle Intro()
	{
		Scenes.PastTutorials();
		Host.RegisterScene(3, "Intro", Player.IntroScene);
		Scenes.Garage();
		Host.Run(3f);
		Host.Tap(GUI_2D.Instance.guiTopBar.menuButtons[5].gameObject);
		Host.Run(1f);
		Host.Tap(GUI_2D.Instance.Get<GUI_Options>().btn_intro.gameObject);
		Scenes.StepUntil(() => Object.FindObjectOfType<GUI_IntroSubtitle>() is GUI_IntroSubtitle s && s.enabled);
		return Object.FindObjectOfType<GUI_IntroSubtitle>();
	}

	// Left alone, the intro shows its last subtitle (at 49.8 s) and then opens the garage's map.
	[Fact]
	public void TheIntroLeftAlonePlaysItsSubtitlesToTheirEndThenOpensTheGaragesMap()
	{
		GUI_IntroSubtitle subtitle = Intro();
		Host.Run(52f);
		Assert.Equal("Drive or die.", subtitle.lbl_text.text);

		Scenes.StepUntil(() => GUI_2D.Instance != null && GUI_2D.Instance.IsMapShowed);
	}

	// Its second tap skips it, and that tap's release in the garage taps nothing.
	[Fact]
	public void ADoubleTapOnTheIntroLandsOnTheGaragesMapWithNoMenuOpen()
	{
		GameObject subtitle = Intro().gameObject;
		Host.Tap(subtitle);
		Host.Tap(subtitle);

		Scenes.StepUntil(() => GUI_2D.Instance != null && GUI_2D.Instance.IsMapShowed);
		Host.Run(3f);
		Assert.Null(GUI_2D.Instance.Get<GUI_Inventory>());
	}

	// The first touch controls (the default): a touch on the left half of the screen steers left.
	[Fact]
	public void AFingerHeldOnTheLeftHalfSteersTheCarLeft()
	{
		Scenes.PastTutorials();
		GameLogic gl = Scenes.StartLevel(1);
		Host.Run(3f);
		float x = gl.vehicle.transform.position.x;
		Host.Hold(100f, 1f);
		Assert.True(gl.vehicle.transform.position.x < x - 1f);
	}

	[Fact]
	public void PausingSchedulesTheLocalNotifications()
	{
		Scenes.Garage();
		Host.ApplicationPause(true);

		Assert.Equal(2, PlayerPrefs.GetString("LN", "").Split(',').Length);   // 3 days and a week; no timer runs
	}

	[Fact]
	public void TheDeviceTokenReachesTheServer()
	{
		Player.PushNotifications();
		Host.Step();   // its Start keeps it through the garage's load
		Scenes.Garage();

		Scenes.StepUntil(() => Scenes.server.DeviceToken(User.ID) != null);
	}
}
