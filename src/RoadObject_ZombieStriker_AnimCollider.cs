/*
 * Trigger on the striker's animation collider that classifies what it touched and asks the striker
 * to play a hit animation. The Vehicle tag is checked first, then the Zombie layer, then whether
 * the collider has a rigidbody moving slower than 2.
 */
using UnityEngine;

public class RoadObject_ZombieStriker_AnimCollider : MonoBehaviour {

	public RoadObject_ZombieStriker striker;
	
	void OnTriggerEnter(Collider collider)
	{		
		RoadObject.eCollisionObject oType = RoadObject.eCollisionObject.defaultObject;

		if(collider.gameObject.tag == "Vehicle")
		{
			oType = RoadObject.eCollisionObject.vehicle;
		}
		else 
		{
			if(collider.gameObject.layer == LayerMask.NameToLayer("Zombie"))
			{
				oType = RoadObject.eCollisionObject.zombie;
			}
			else 
			{
				// A rigidbody moving at 2 or faster, or a collider with no rigidbody, stays
				// defaultObject.
				if(collider.gameObject.GetComponent<Rigidbody>() != null)
				{
					if(collider.gameObject.GetComponent<Rigidbody>().velocity.magnitude < 2f)
						oType = RoadObject.eCollisionObject.standingObject;
				}
			}
		}

		striker.OnHitAnimation(oType);
	}
}
