/*
 * Control profile for one device name; buttons 0, 1, 4 and 5 surround the arrows, and button 1
 * repeats in the last slot.
 */
using UnityEngine;

public class PMogaProAndroid : IControlProfile {
	public PMogaProAndroid() {
		controllerNames = new string[] {
			"Moga Pro HID"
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
