using UnityEngine;

public class DeathTrigger : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Only colliders on the "Vehicle" layer report the death trigger.
	/// </summary>
	public void OnTriggerEnter (Collider collider)
	{
		if (collider.gameObject.layer == LayerMask.NameToLayer ("Vehicle")) {
			GameLogic.Instance.vehicle.OnCollideRoadObject(RoadObject.eRoadObjectType.death_trigger);
		}
	}
}
