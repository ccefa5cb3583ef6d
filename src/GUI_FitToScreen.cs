/*
 * On enable, shifts the object horizontally so a span of Width centred on it stays inside the
 * screen, which is centred on x 0.
 */
using UnityEngine;

public class GUI_FitToScreen : MonoBehaviour
{
	public float Width;

	public void OnEnable()
	{
		if (transform.position.x + Width / 2 > CGame.GetScreenWidth() / 2) {
			Vector3 pos = transform.position;
			pos.x = CGame.GetScreenWidth() / 2 - Width / 2;
			transform.position = pos;
		}
		else if (transform.position.x - Width / 2 < -CGame.GetScreenWidth() / 2) {
			Vector3 pos = transform.position;
			pos.x = -CGame.GetScreenWidth() / 2 + Width / 2;
			transform.position = pos;
		}
	}
}
