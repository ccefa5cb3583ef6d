/*
 * Control profile matched by two input names; JoystickButton0, Escape and UpArrow each fill two of
 * its nine slots.
 */
using UnityEngine;

public class PAndroidTVRemote : IControlProfile {
	public PAndroidTVRemote() {
		controllerNames = new string[] {
			"touch-input",
			"navigation-input"
		};
		mapping = new KeyCode[] {
			KeyCode.JoystickButton0,
			KeyCode.Escape,
			KeyCode.LeftArrow,
			KeyCode.RightArrow,
			KeyCode.UpArrow,
			KeyCode.DownArrow,
			KeyCode.UpArrow,
			KeyCode.JoystickButton0,
			KeyCode.Escape
		};
	}
}
