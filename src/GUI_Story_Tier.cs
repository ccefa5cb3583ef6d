/*
 * Holds inspector references for one story tier's labels, tier sprite and lock display.
 */
using UnityEngine;

public class GUI_Story_Tier : MonoBehaviour {	

	public TextMesh lbl_title;
	public TextMesh lbl_carcount;
	public TextMesh lbl_progress;
	public ZZSprite zz_cartier;

	public GameObject go_locked;
	public TextMesh lbl_lockinfo;

}
