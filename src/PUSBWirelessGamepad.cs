/*
 * Control profile whose single name is stored with a trailing space; its first slot is joystick
 * button 2, not 0.
 */
using UnityEngine;

public class PUSBWirelessGamepad : IControlProfile {
	public PUSBWirelessGamepad() {
		controllerNames = new string[] {
			"USB WirelessGamepad "
		};
		mapping = new KeyCode[] {
			KeyCode.JoystickButton2,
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
