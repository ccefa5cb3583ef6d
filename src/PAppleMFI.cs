/*
 * Control profile whose name list is empty; its mapping uses joystick buttons 12 to 15, with
 * button 13 in two slots.
 */
using UnityEngine;

public class PAppleMFI : IControlProfile {
	public PAppleMFI() {
		controllerNames = new string[] {
		};
		mapping = new KeyCode[] {
			KeyCode.JoystickButton14,
			KeyCode.JoystickButton13,
			KeyCode.LeftArrow,
			KeyCode.RightArrow,
			KeyCode.UpArrow,
			KeyCode.DownArrow,
			KeyCode.JoystickButton15,
			KeyCode.JoystickButton12,
			KeyCode.JoystickButton13
		};
	}
}
