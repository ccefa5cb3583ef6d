/*
 * Blob shadow that follows a center transform along the ground at height 0.1. FixedUpdate skips
 * work while the shadow's own position and rotation are unchanged since the last step. Otherwise
 * Refresh moves it under the center, turns it halfway toward a yaw-only orientation, and fades it
 * by the center's height. On ultra quality with shadow support it disables itself. Its parent
 * comes from Init's rigidbody, or else from the transform parent.
 */
using UnityEngine;

public class SoftShadow : MonoBehaviour {
	
	private Transform par;		//car transform
	private Transform tr;

	private Rigidbody rb;
	private Vector3 relPos;		// position from car


	public ePriority priority = ePriority.high;

	//이전 객체들의 위치와 비교해서 위치가 바뀌지 않았으면 계산을 넘어가게!
	private Vector3 lastPos = Vector3.zero;
	private Quaternion lastRot = Quaternion.identity;

	private Vector3 parPos;
	private Vector3 parRot;
	private Vector3 lastParPos;
	private Vector3 lastParRot;

	private Transform camTr;
	public bool calcRotate = true;
	
	public Material material;
	public Transform center;
	
	private MeshRenderer meshRenderer;

	private float lowPriTime;

	private int frameCount;

	void Awake()
	{
		tr = transform;	
		if(par == null)
		{
			par = transform.parent;
		}
	}

	/// <summary>
	/// Called after Awake; it replaces the parent taken from the hierarchy with the rigidbody's
	/// transform.
	/// </summary>
	public void Init(Rigidbody rigb)
	{
		rb = rigb;
		par = rb.transform;
	}

	
	Transform GetCameraTransform()
	{
		if(Camera.main != null) return Camera.main.transform;
		return null;
	}

	void Start()
	{
		parPos = par.position;
		tr.position = new Vector3(center.position.x,0.1f,center.position.z);
		camTr = GetCameraTransform();
		meshRenderer = GetComponent<MeshRenderer>();
		if(User.Quality == eQuality.ultra && SystemInfo.supportsShadows)
		{
			this.gameObject.SetActive (false) ;
		}
		else
		{
			this.gameObject.SetActive (true) ;
		}
	}
		
	void FixedUpdate()
	{
		
		if(lastPos == tr.position && lastRot == tr.rotation) return;
		lastPos = transform.position;
		lastRot = transform.rotation;

		Refresh ();

	}

	public void Refresh()
	{
		parPos = par.position;

		// Clearing the local rotation makes the center's forward and up follow the parent. Both
		// directions are sampled 3 units out and flattened to the center's height.
		center.localEulerAngles = Vector3.zero;
		Vector3 toForward = center.position + (center.forward * 3f);
		Vector3 toUp = center.position + (center.up * 3f);
		center.rotation = Quaternion.identity;
		
		toForward.y = center.position.y;
		toUp.y = center.position.y;
		
		float d1 = Vector2.Distance( new Vector2(toForward.x,toForward.z), new Vector2(center.position.x,center.position.z) );
		float d2 = Vector2.Distance( new Vector2(toUp.x,toUp.z), new Vector2(center.position.x,center.position.z) );
		
		// The yaw comes from whichever axis lies flatter. For example, a car rolled on its side
		// still has a horizontal forward.
		if(d1 > d2) center.LookAt(toForward,Vector3.up);
		else center.LookAt(toUp,Vector3.up);
		
		tr.position = new Vector3(center.position.x, 0.1f, center.position.z);
		
		// Turning only halfway on each refresh smooths sudden yaw changes.
		tr.rotation = Quaternion.Lerp(tr.rotation,center.rotation,0.5f);
		
		if(meshRenderer != null) 
		{
			// The shadow fades as the center moves away from height 1.2. At 1.2 alpha is 1,
			// clamped to 0.5; at 2.2 it is 0.5; at 3.2 or above it is 0, and the shared material
			// is used instead.
			float alpha = Mathf.Clamp01(1f- (Mathf.Abs(center.position.y-1.2f)/2f));
			
			if(alpha == 0f) 
			{
				meshRenderer.sharedMaterial = material;
			}
			else 
			{
				meshRenderer.material.color = new Color(0, 0, 0, Mathf.Clamp(alpha,0f,0.5f));
			}
		}
		
	}
	
	
	
	
	/// <summary>
	/// Snaps the shadow to the parent's yaw and puts it straight under the center.
	/// </summary>
	public void SetStart()
	{
		tr.eulerAngles = new Vector3(0,par.eulerAngles.y,0);
		tr.position = new Vector3(center.position.x,0.1f, center.position.z);
	}
	
	public enum ePriority 
	{
		none,
		low,
		high,
		realtime
	}
	
	
	void OnBecameVisible() 
	{
		priority = ePriority.realtime;
	}	
	
	void OnBecameInvisible() 
	{
		priority = ePriority.none;
	}
}
