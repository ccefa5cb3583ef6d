/*
 * Runs a short slow-motion shooting mode from the moment the component wakes. Time slows, taps on
 * zombies or barrels deal damage, and after a countdown time speeds back up. Awake scales both
 * Time.timeScale and Time.fixedDeltaTime by specialWeaponSlowFactor so physics stays in step with
 * the slowdown. Function counts down and handles taps, and DeactivateSpecialWeapon restores both
 * values and re-enables bestMoments.
 */
using UnityEngine;
using System.Collections;

public class SpecialWeapon : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake.
	/// </summary>
	public static SpecialWeapon instance	= null;

	public LayerMask	raycastLayerMask;

	public float		waitBeforeActivation					= 0.2f;
	public float 		specialWeaponTime						= 5.0f;
	public float 		specialWeaponSlowFactor					= 0.1f;

	public float damage = float.MaxValue;
	
	private float 		remainingSpecialWeaponTime				= 0.0f;
	private float 		timeScaleBeforeActivateSpecialWeapon	= 0.0f;
	
	void Awake()
	{
		instance = this;
		
		GameLogic.Instance.vehicle.bestMoments.SetEnabled(false);
		
		timeScaleBeforeActivateSpecialWeapon = Time.timeScale;
		
		Time.timeScale			= specialWeaponSlowFactor;
		// Example: a 0.02 s physics step becomes 0.002 s at factor 0.1.
		Time.fixedDeltaTime		*= specialWeaponSlowFactor;
		remainingSpecialWeaponTime = specialWeaponTime;
		
		// Colliders of active explosives and zombies are switched on so the raycast below can hit
		// them.
		foreach(RoadObject ro in RoadObjectGenerator.Instance.GetActiveExplosives())
		{
			ro.collider.enabled	= true;
		}
		foreach(RoadObject ro in RoadObjectGenerator.Instance.GetActiveZombies())
		{
			ro.collider.enabled	= true;
		}
		
		StartCoroutine(Function());
	}
	
	IEnumerator Function()
	{
		// WaitForSeconds counts scaled time, so at factor 0.1 this 0.2 s wait lasts about 2 real
		// seconds.
		yield return new WaitForSeconds(waitBeforeActivation);
		
		while(true)
		{
			// Dividing by the slow factor turns slowed frame time back into roughly real time, so
			// the 5 s default lasts about 5 real seconds.
			remainingSpecialWeaponTime -= Time.deltaTime / specialWeaponSlowFactor;
			if(remainingSpecialWeaponTime < 0.0f)
			{
				StartCoroutine(DeactivateSpecialWeapon());
				yield break; // returning from the coroutine...
			}
			
			if(Input.GetMouseButtonDown(0))
			{
				Ray ray						= Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit raycastHit;
				if (Physics.Raycast(ray, out raycastHit, float.MaxValue, (int) raycastLayerMask))
				{
					RoadObject ro	= raycastHit.collider.GetComponent<RoadObject>();
					
					if(ro is RoadObject_ZombieNormal)
					    {
                            ro.OnHitByBullet(damage);
                            ((RoadObject_ZombieNormal)ro).rd_bodies[Random.Range(0, ((RoadObject_ZombieNormal)ro).rd_bodies.Length)].AddForce((((RoadObject_ZombieNormal)ro).transform.position - transform.position).normalized * 9999999f, ForceMode.Force);
                        }
					else if(ro is RoadObject_Barrel)
						ro.OnHitByBullet(damage);
				}
			}
			
			yield return 0;
		}
	}
	
	IEnumerator DeactivateSpecialWeapon()
	{
		float t			= 0.0f;
		float oldTS		= Time.timeScale;
		float oldFDT	= Time.fixedDeltaTime;
		float targetTS	= timeScaleBeforeActivateSpecialWeapon;
		// Dividing the current step by the slow factor undoes the scaling applied in Awake.
		float targetFDT	= Time.fixedDeltaTime * (1.0f / specialWeaponSlowFactor);
		
		while(t<1.0f)
		{
			Time.timeScale		= Mathf.Lerp(oldTS, targetTS, t);
			Time.fixedDeltaTime = Mathf.Lerp(oldFDT, targetFDT, t);
			// t advances by scaled time, so the ramp speeds up as timeScale rises.
			t += Time.deltaTime * 2.0f;
			yield return 0;
		}
		
		Time.timeScale		= targetTS;
		Time.fixedDeltaTime	= targetFDT;
		
		GameLogic.Instance.vehicle.bestMoments.SetEnabled(true);
	}
}
