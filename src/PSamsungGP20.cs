/*
 * Control profile for one device name, mapping buttons 0 and 1, the four arrows, buttons 4 and 5,
 * then button 1 again.
 */
using UnityEngine;

public class PSamsungGP20 : IControlProfile {
	public PSamsungGP20() {
		controllerNames = new string[] {
			"Samsung Game Pad EI-GP20"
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
