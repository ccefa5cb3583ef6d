/*
 * Saw attachment that registers itself with the vehicle outside the garage, spins its wheels in
 * alternating directions, and impales zombies on one of two dummy points. AttachZombie is limited
 * by a cooldown: the first attach can happen 2 s after start, and each success sets a new random
 * wait of 4 to 10 s. On success it plays a sawing particle and sound for the nearer side, pins the
 * zombie to that dummy, and after the slicing clip ends pushes the zombie's ragdoll bodies.
 */
using UnityEngine;

public class Slicer : MonoBehaviour {

	public Transform[] ZombieDummies;
	
	public int type;
	
	public Transform[] wheels;
	
	float wheelSpeed = 1000f;
	
	float timer = 2f;

	public void Start()
	{
		if(CGame.Level == eLevel.Garage) 
		{
			// In the garage the component removes itself, and Update also returns early there.
			Destroy(this);
			return;
		}
		
		GameLogic.Instance.vehicle.anim_slicer = this;
	}
	
	public void Update()
	{
		if(CGame.Level == eLevel.Garage) 
			return;
		
		timer -= Time.deltaTime;
		
		float factor = 1f;
		// The factor flips sign for each wheel, so neighbouring wheels spin in opposite directions
		// at 1000 degrees per second.
		foreach(Transform wTr in wheels)
		{
			factor *= -1;
			wTr.transform.localEulerAngles = new Vector3(0,wTr.transform.eulerAngles.y + wheelSpeed * Time.deltaTime * factor,0);
		}
	}
	
	
	public bool AttachZombie(RoadObject zombie)
	{
		// While the cooldown runs, false tells the caller that no zombie was taken.
		if(timer  > 0 ) return false;
		
		timer = Random.Range(4f,10f);
		
		float dist1 = Vector3.Distance(zombie.transform.position,ZombieDummies[0].position);
		float dist2 = Vector3.Distance(zombie.transform.position,ZombieDummies[1].position);
		
		// The nearer dummy is used; on a tie the second one is chosen.
		Transform dummy = (dist1<dist2)?ZombieDummies[0]:ZombieDummies[1];
		
		if(dist1 < dist2)
		{
			ZParticle zp = ParticleManager.Instance.CreateParticle(eParticle.ZombieSawing_left,dummy.position,Quaternion.identity);
			if(zp != null) 
			{
				zp.transform.parent = dummy;
				// Stopping before playing restarts the particle effect from its beginning.
				zp.pSystem.Stop();
				zp.pSystem.Play();
			}
		}
		else 
		{
			ZParticle zp = ParticleManager.Instance.CreateParticle(eParticle.ZombieSawing_right,dummy.position,Quaternion.identity);
			if(zp != null) 
			{
				zp.transform.parent = dummy;
				zp.pSystem.Stop();
				zp.pSystem.Play();
			}
		}
		SoundManager.eSoundClip3D s3d = (type == 0)?SoundManager.eSoundClip3D.fx_Game_ZombieSawing:SoundManager.eSoundClip3D.fx_Game_ZombieSawing_2;
		AudioSource saw = SoundManager.Instance.Play3D(s3d,transform.position,1);
		if(saw != null && GameLogic.Instance != null && GameLogic.Instance.vehicle != null) 
		{
			// The sawing sound is parented to the vehicle so it follows the car.
			saw.transform.parent = GameLogic.Instance.vehicle.transform;
		}
		
		Animation aZombie = null;
		Transform bip0 = null;
		
		// Only these two zombie types supply the Animation and root bone used below.
		if(zombie is RoadObject_ZombieNormal) 
		{
			aZombie = (zombie as RoadObject_ZombieNormal).actor;
			bip0 = (zombie as RoadObject_ZombieNormal).bip0;
		}
		if(zombie is RoadObject_ZombieJumper) 
		{
			aZombie = (zombie as RoadObject_ZombieJumper).actor;
			bip0 = (zombie as RoadObject_ZombieJumper).bip0;
		}
		
		// After the slicing clip length plus 0.01 s, each ragdoll body gets a force of 15000 up
		// and 45000 along z.
		Util.CallWithDelay(aZombie.GetClip("zombieslicing2").length+0.01f,delegate() {
			RoadObject_ZombieNormal _normal = (RoadObject_ZombieNormal)zombie;
			foreach(Rigidbody rb in _normal.rd_bodies)
			{
				rb.AddForce(0,15000,45000);
			}
		});
		
		
		
		// The zombie sits at the dummy's origin, turned 180 degrees, with its root bone rotation
		// reset.
		zombie.transform.parent = dummy;
		zombie.transform.localPosition = Vector3.zero;
		zombie.transform.localEulerAngles = new Vector3(0,180,0);
		
		bip0.localRotation = Quaternion.identity;
		return true;
	}
}
