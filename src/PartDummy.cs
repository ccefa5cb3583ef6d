/*
 * Marks where a part of one placement attaches, with camera values.
 */
using UnityEngine;

public class PartDummy : MonoBehaviour
{
	public ePartPlacement placement;

	public Vector4 camPos;

    public Vector3 childCamRot;

	public PartDummy ()
	{
	}
}
