/*
 * Control profile listing four names, one of them empty, with joystick buttons 0, 1, 4 and 5
 * around the arrow keys and button 1 repeated last.
 */
using UnityEngine;

public class PPlayStation3Android : IControlProfile {
	public PPlayStation3Android () {
		controllerNames = new string[] {
			string.Empty,
			"PLAYSTATION(R)3 Controller",
			"SHENGHIC 2009/0708ZXW-V1Inc. PLAYSTATION(R)3Conteroller",
			"Sony PLAYSTATION(R)3 Controller"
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
