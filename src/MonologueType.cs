/*
 * Holds one monologue setup; Init shows its non-null objects and moves its camera to the stored
 * local position and rotation.
 */
using UnityEngine;

public class MonologueType : MonoBehaviour
{
	public enum MType
	{
		EmptySpaceCharacter,
		EmptySpaceVehicle,
		Desert,
		Urban
	}

	public Camera cam;

	public GameObject[] objects;

	public Vector3 camPos;

	public Vector3 camRot;

	public MType type;

	public void Init()
	{
		foreach (GameObject gameObject in objects)
		{
			if (gameObject != null)
			{
				gameObject.SetActive(true);
			}
		}
		cam.transform.localPosition = camPos;
		cam.transform.localEulerAngles = camRot;
	}
}
