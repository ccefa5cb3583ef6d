/*
 * Keyboard profile mapping the nine slots to Return, Escape, the arrows, LeftControl, LeftShift
 * and A.
 */
using UnityEngine;

public class PKeyboard : IControlProfile {
	public PKeyboard () {
		controllerNames = new string[] {
			"Keyboard"
		};
		mapping = new KeyCode[] {
			KeyCode.Return,
			KeyCode.Escape,
			KeyCode.LeftArrow,
			KeyCode.RightArrow,
			KeyCode.UpArrow,
			KeyCode.DownArrow,
			KeyCode.LeftControl,
			KeyCode.LeftShift,
			KeyCode.A
		};
	}	
}
