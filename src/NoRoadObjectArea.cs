/*
 * Marks a Width by Height rectangle on the XZ plane, centred on this object, and draws it as a
 * wire box in the editor.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoRoadObjectArea : MonoBehaviour
{
	public float Width = 100f;

	public float Height = 100f;

	public List<RoadObject.eRoadObjectType> roadObjectType = new List<RoadObject.eRoadObjectType>();

	public void OnDrawGizmos()
	{
		Gizmos.DrawWireCube(base.transform.position, new Vector3(Width, 5f, Height));
	}
}
