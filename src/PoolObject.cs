/*
 * Base for pooled objects: Activate marks the object in use, and Deactivate, at most once per
 * activation, returns it to the pool given by SetPool or logs a warning.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour
{
	public bool isActive = false;
	private Pool pool;

	public void SetPool (Pool pool)
	{
		this.pool = pool;
	}
	
	public virtual void PreWarm ()
	{
		
	}
	
	public virtual void Activate ()
	{
		isActive = true;
	}
	
	public virtual void Deactivate ()
	{
		if (!isActive) {
			return;
		}
		isActive = false;
		if (pool != null) {
			pool.DeSpawn (this);
		} else {
			Logger.LogWarning ("Not found pool for: " + gameObject.name);
		}
	}
}
