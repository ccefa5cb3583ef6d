/*
 * Control profile for one device name; its nine slots are buttons 0 and 1, the arrows, buttons 4
 * and 5, and button 1.
 */
using UnityEngine;

public class PXbox360Android : IControlProfile {
	public PXbox360Android () {
		controllerNames = new string[] {			
			"Microsoft X-Box 360 pad"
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
