/*
 * Zombie blob shadow that callers move to a given x and z while its height is kept and its
 * rotation reset. It updates only while visible, unless forceCalc is set, and disables itself on
 * ultra quality with shadow support.
 */
using UnityEngine;

public class SoftShadow_Zombie : MonoBehaviour {

	static Vector3 DEF_ANGLE = new Vector3(0f,0,0f);
	
	private bool isVisible = false;
	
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
	
	
	public void CalcShadow(Vector3 pos, bool forceCalc = false)
	{
		if(!this.gameObject.activeSelf) return;
		
		if(isVisible || forceCalc) 
		{
			transform.eulerAngles = DEF_ANGLE;
			transform.position = new Vector3(pos.x,transform.position.y,pos.z);
		}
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
