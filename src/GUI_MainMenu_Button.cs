/*
 * Holds inspector references for one main menu button's parts, lock state, info labels and
 * attention marker; it has no logic of its own.
 */
using UnityEngine;

public class GUI_MainMenu_Button : MonoBehaviour {	

	public GameObject go_main;
	public GameObject go_pin;
	public GameObject go_locked;
	public TextMesh lbl_lockinfo;

	public GameObject go_info;
	public TextMesh lbl_info_left;
	public TextMesh lbl_info_right;

	public GameObject go_info_2;
	public TextMesh lbl_info_2_left;
	public TextMesh lbl_info_2_right;

	public GameObject go_info_3;
	public TextMesh lbl_info_3_left;
	public TextMesh lbl_info_3_right;

	public GameObject go_info_gold;
	public TextMesh lbl_info_gold;

	public GameObject go_attention;
}
