/*
 * Moves a GUI element horizontally from the local position captured in Awake. Relative mode scales
 * x by the screen aspect factor, capped at 2; the side modes keep the element's distance from the
 * matching edge of a 1024-wide reference layout against the real screen edge.
 */
using UnityEngine;

public class GUI_Aligner : MonoBehaviour
{
	public Vector3 startPosition;
	public bool isSideAlign_left;
	public bool isSideAlign_right;
	/// <summary>
	/// Checked first, so it overrides both side flags.
	/// </summary>
	public bool isRelativeAlign = true;

	#region MonoBehaviour

	void Awake()
	{
		startPosition = transform.localPosition;
		OnGUILayoutChanged();
	}

	void OnEnable()
	{
		OnGUILayoutChanged();
	}

	#endregion

	#region Public Functions

	public void OnGUILayoutChanged()
	{
		if (isRelativeAlign) {
			Vector3 tempPos = startPosition;
			float x = CGame.GetScreenAspectScale();
			x = Mathf.Min(x, 2);
			tempPos.x *= x;
			transform.localPosition = tempPos;
		}
		else if(isSideAlign_left) {
			Vector3 tempPos = startPosition;
			float x = CGame.GetScreenWidth() / 2;
			tempPos.x = -x + (tempPos.x + 512);
			transform.localPosition = tempPos;
		}
		else if(isSideAlign_right) {
			Vector3 tempPos = startPosition;
			float x = CGame.GetScreenWidth() / 2;
			tempPos.x = x - (512 - tempPos.x);
			transform.localPosition = tempPos;
		}
	}

	#endregion

}
