/// <summary>
/// The map's menu layer. While it is open the map (GUI_2D.guiMap) is the screen, which the top
/// bar, the tutorials and the map's own popups check for. It is a menu layer, not a popup.
/// </summary>
public class GUI_Map2 : GUI_Base
{
	void Awake()
	{
		isPopup = false;
		NeedPopupBG = false;
	}
}
