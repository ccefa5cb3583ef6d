/*
 * Stretches the object to 10 units past the screen's width and height, times scaleToFullscreen, or
 * only its X when scaleOnlyX is set; reapplied on Awake and enable.
 */
using UnityEngine;

public class GUI_BG_Scaler : MonoBehaviour {
	
	public bool	scaleOnlyX = false;
	public	float	scaleToFullscreen = 1.0f;
	
	void	Awake () {
		OnGUILayoutChanged();
	}
	
	void	OnEnable () {
		OnGUILayoutChanged();
	}
	
	public void		OnGUILayoutChanged () {
		if(scaleOnlyX) {
			Vector3 s = transform.localScale;
			// E.g. width 800 and factor 1 give X = 810.
			s.x = ((CGame.GetScreenWidth() + 10) * scaleToFullscreen);
			transform.localScale = s;
		} else
			transform.localScale = (new Vector3(CGame.GetScreenWidth() + 10,
				CGame.GetScreenHeight() + 10, 1.0f) * scaleToFullscreen);
	}
}
