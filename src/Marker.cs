using UnityEngine;

/// <summary>
/// Look of a zombie marker: one child object per marker type, and only the chosen one is shown.
/// </summary>
public class Marker : MonoBehaviour
{
	public GameObject[] types;

	public void SetType(int index)
	{
		for (int i = 0; i < types.Length; i++)
		{
			types[i].SetActive(i == index);
		}
	}
}
