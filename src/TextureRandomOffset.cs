using UnityEngine;

public class TextureRandomOffset : MonoBehaviour 
{		
	// Update is called once per frame
	void Update () 
	{
	}
}
