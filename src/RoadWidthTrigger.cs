/*
 * Any collider entering this trigger sets the road's lateral bounds, by default -9 to 9, on both
 * the vehicle physics and the referenced road.
 */
using UnityEngine;

public class RoadWidthTrigger : MonoBehaviour {
	public Road road;
	public RoadObjectPattern.ePattern patternModifier;
	public float roadLeft = -9f;
	public float roadRight = 9f;
			
	void OnTriggerEnter(Collider collider)
	{
		Debug.Log (this.name + ":" + this.transform.parent.name);
		GameLogic.Instance.vehicle.vehiclePhysics.SetCurrentRoadWidth(roadLeft,roadRight);
		road.roadLeft = this.roadLeft; road.roadRight = this.roadRight;

	}
	
	
}
