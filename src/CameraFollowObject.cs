/*
 * Keeps this object at a fixed z offset (camRelZ) from the main camera. Init snaps it there. In
 * smooth mode LateUpdate eases followPos.z toward the camera z plus camRelZ, and x and y stay as
 * captured in Awake. Otherwise it copies the camera z directly.
 */
using UnityEngine;

public class CameraFollowObject : MonoBehaviour
{
	private Vector3 followPos;
	public bool isSmooth = true;
	public float camRelZ;
	private float zNeed;
	[HideInInspector]
	private float _distanceLimit;
	public float DistanceLimit
	{
		get { return _distanceLimit; }
		set { _distanceLimit = value; }
	}

	void Awake()
	{
		followPos = transform.position;
	}

	void Start()
	{
		Init();            
	}

	/// <summary>
	/// Does nothing when CGame has no main camera, leaving the position captured in Awake.
	/// </summary>
	public void Init()
	{
		if (CGame.Instance.MainCamera != null)
		{
			followPos.z = zNeed = CGame.Instance.MainCamera.transform.position.z + camRelZ;
			transform.position = followPos;
		}
	}

	public bool CanFollow()
	{
		// False while DistanceLimit is zero or negative, which is the default, so a limit only
		// counts once it is set above zero.
		return followPos.z < DistanceLimit && DistanceLimit > 0f; 
	}

	void LateUpdate()
	{
		// Once followPos.z reaches a positive limit, smooth following stops for good.
		if (isSmooth && followPos.z >= DistanceLimit && DistanceLimit > 0f)
			return;

		if (isSmooth && Camera.main != null)
		{
			zNeed = Camera.main.transform.position.z + camRelZ;
			// Closes a deltaTime fraction of the gap each frame. For example, a gap of 10 at 0.02
			// seconds closes 0.2.
			followPos.z += (zNeed - followPos.z) * Time.deltaTime;

			transform.position = followPos;
		}
		else
		{
			if (Camera.main != null)
			{
				transform.position = new Vector3(transform.position.x, transform.position.y, Camera.main.transform.position.z + camRelZ);
			}
		}
	}
}
