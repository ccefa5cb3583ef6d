/*
 * Control profile for one device name, with Escape in the second and last slots and button 0, the
 * arrows, and buttons 4 and 5 elsewhere.
 */
using UnityEngine;

public class PNVidiaShieldController : IControlProfile {
	public PNVidiaShieldController() {
		controllerNames = new string[] {
			"nvidia_Corporation nvidia_joypad"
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
