/*
 * Control profile for one device name, mapping nine slots to joystick buttons 0 and 1, the arrows,
 * buttons 4 and 5, and button 1 again.
 */
using UnityEngine;

public class PAndroidTVGamepad : IControlProfile {
	public PAndroidTVGamepad() {
		controllerNames = new string[] {
			"Gamepad"
		};
		mapping = new KeyCode[] {
			KeyCode.JoystickButton0,
			KeyCode.JoystickButton1,
			KeyCode.LeftArrow,
			KeyCode.RightArrow,
			KeyCode.UpArrow,
			KeyCode.DownArrow,
			KeyCode.JoystickButton4,
			KeyCode.JoystickButton5,
			KeyCode.JoystickButton1
		};
	}
}
