/*
 * Control profile for one device name; Escape fills the second and last slots, with joystick
 * buttons 0, 4 and 5 elsewhere.
 */
using UnityEngine;

public class PNexusPlayerGamepad : IControlProfile {
	public PNexusPlayerGamepad() {
		controllerNames = new string[] {
			"ASUS Gamepad"
		};
		mapping = new KeyCode[] {
			KeyCode.JoystickButton0,
			KeyCode.Escape,
			KeyCode.LeftArrow,
			KeyCode.RightArrow,
			KeyCode.UpArrow,
			KeyCode.DownArrow,
			KeyCode.JoystickButton4,
			KeyCode.JoystickButton5,
			KeyCode.Escape
		};
	}	
}
