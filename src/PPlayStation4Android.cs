/*
 * Control profile for one device name; joystick buttons 0, 1, 4 and 5 surround the arrows, and
 * button 1 also takes the last slot.
 */
using UnityEngine;

public class PPlayStation4Android : IControlProfile {
	public PPlayStation4Android() {
		controllerNames = new string[] {
			"Sony Computer Entertainment Wireless Controller"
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
