/*
 * Control profile for one device name whose first slot is joystick button 2; button 1 fills the
 * second and last slots.
 */
using UnityEngine;

public class PGenericAndroidGamepad : IControlProfile {
	public PGenericAndroidGamepad () {
		controllerNames = new string[] {
			"Broadcom Bluetooth HID"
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
