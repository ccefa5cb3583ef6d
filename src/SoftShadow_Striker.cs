/*
 * Two leg shadow pieces that the striker's FixedUpdate moves under the matching leg bones while
 * keeping each piece's own height. Like the other soft shadows, it disables itself on ultra
 * quality with shadow support.
 */
using UnityEngine;

public class SoftShadow_Striker : MonoBehaviour {

	static Vector3 DEF_ANGLE = new Vector3(0f,0,0f); 

	private bool isVisible = false;

	public Transform leg1;
	public Transform leg2;

	public Transform leg1Bone;
	public Transform leg2Bone;

	void Start()
	{
		if(User.Quality == eQuality.ultra && SystemInfo.supportsShadows)
		{
			this.gameObject.SetActive (false) ;
		}
		else
		{
			this.gameObject.SetActive (true) ;
		}
	}



	public void CalcShadow()
	{
		leg1.position = new Vector3 (leg1Bone.position.x, leg1.position.y ,leg1Bone.position.z);
		leg2.position = new Vector3 (leg2Bone.position.x, leg2.position.y , leg2Bone.position.z);
	}

	void OnBecameVisible() 
	{
		isVisible = true;
	}

	void OnBecameInvisible() 
	{
		isVisible = false;
	}
}
