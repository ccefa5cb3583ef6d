/*
 * Turns on the assigned splash object each time this component becomes enabled.
 */
using UnityEngine;

public class SplashEnabler : MonoBehaviour 
{
	public GameObject splash;
	
	void OnEnable()
	{
		Debug.Log("enabled");
		splash.SetActive(true);
	}
}
