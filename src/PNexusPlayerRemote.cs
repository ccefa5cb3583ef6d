/*
 * Control profile for one device name whose nine slots use button 0, UpArrow and Escape twice
 * each.
 */
using UnityEngine;

public class PNexusPlayerRemote : IControlProfile {
	public PNexusPlayerRemote() {
		controllerNames = new string[] {
			"Google Nexus Remote"
		};
		mapping = new KeyCode[] {
			KeyCode.JoystickButton0,
			KeyCode.Escape,
			KeyCode.LeftArrow,
			KeyCode.RightArrow,
			KeyCode.UpArrow,
			KeyCode.DownArrow,
			KeyCode.UpArrow,
			KeyCode.JoystickButton0,
			KeyCode.Escape
		};
	}	
}
