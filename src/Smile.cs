/*
 * Holds shared color values for text: bracketed hex tags to insert into label strings, and Color
 * values for font borders.
 */
using UnityEngine;

public class Smile
{
	public static string FONT_COLOR_BLACK = "[#000000]";
	public static string FONT_COLOR_GREEN = "[#00FF00]";
	public static string FONT_COLOR_RED = "[#FF0000]";
	public static string FONT_COLOR_ERROR = "[#800000]";
	public static string FONT_COLOR_ICON = "[#7F7F7F]";

	public static string FONT_COLOR_GAMENAME = "[#000000]";
	public static string FONT_COLOR_WHITE = "[#FFFFFF]";
	public static string FONT_COLOR_RESULTS_YELLOW = "[#FFFF00]";
	public static string FONT_COLOR_PRACTICESTART_DESC = "[#FF8000]";

	public static string FONT_COLOR_ORANGE = "[#FF7F27]";

	public static string FONT_COLOR_MENU_TITLE = "[#CC0000]";

	/// <summary>
	/// The border colors are near black and near white rather than exact values; all of these are
	/// public static fields, so any code can reassign them at runtime.
	/// </summary>
	public static Color FONT_BORDER_COLOR = new Color(0, 0, 0.01f);
	public static Color FONT_BORDER_COLOR_LIGHT = new Color(1f, 1f, 0.99f);

	public static Color FONT_BORDER_COLOR_FACEBOOK = new Color(0, 0, 0.01f);
}
