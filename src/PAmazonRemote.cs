/*
 * Control profile listing an empty name and one device name; its nine-key mapping uses Escape and
 * UpArrow twice each.
 */
using UnityEngine;

public class PAmazonRemote : IControlProfile {
	public PAmazonRemote() {
		controllerNames = new string[] {
			string.Empty,
			"Amazon Fire TV Remote"
		};
		mapping = new KeyCode[] {
			KeyCode.JoystickButton0,
			KeyCode.Escape,
			KeyCode.LeftArrow,
			KeyCode.RightArrow,
			KeyCode.UpArrow,
			KeyCode.DownArrow,
			KeyCode.UpArrow,
			KeyCode.JoystickButton1,
			KeyCode.Escape
		};
	}
}
