using System;
using System.Collections;
using UnityEngine;

public class MonologueScene : MonoBehaviour
{
	public MonologueType[] types;

	[SerializeField]
	public ZZPostEffect posteffect;

	/// <summary>
	/// Runs as a coroutine for about one second. When showing, it swaps the audio listener and sets
	/// up the matching types before the wait. When hiding, it hides the matching types' objects and
	/// restores the main camera after the wait.
	/// </summary>
	public IEnumerator Show(bool show, MonologueType.MType type = MonologueType.MType.EmptySpaceCharacter)
	{
		if (show)
		{
			// The main camera's listener is removed before GUI_2D gets one, so only one
			// AudioListener exists while the camera is off.
			UnityEngine.Object.DestroyImmediate(CGame.Instance.MainCamera.GetComponent<AudioListener>());
			CGame.Instance.MainCamera.gameObject.SetActive(false);
			GUI_2D.Instance.gameObject.AddComponent<AudioListener>();
			foreach (MonologueType monologueType in types)
			{
				if (monologueType.type == type)
				{
					monologueType.Init();
				}
			}
		}
		Color starterColor = (show ? new Color(0f, 0f, 0f) : new Color(1f, 1f, 1f));
		Color endColor = (show ? new Color(1f, 1f, 1f) : new Color(0f, 0f, 0f));
		float t = 0f;
		// t grows by frame time, so the wait lasts about one second at any frame rate.
		while (t < 1f)
		{
			t += Time.deltaTime * 1f;
			yield return 0;
		}
		if (!show)
		{
			foreach (MonologueType monologueType2 in types)
			{
				if (monologueType2.type == type)
				{
					foreach (GameObject go in monologueType2.objects)
					{
						if (go != null)
						{
							go.SetActive(false);
						}
					}
				}
			}
			UnityEngine.Object.DestroyImmediate(GUI_2D.Instance.GetComponent<AudioListener>());
			CGame.Instance.MainCamera.gameObject.SetActive(true);
			CGame.Instance.MainCamera.gameObject.AddComponent<AudioListener>();
		}
	}
}
