using UnityEngine;

/// <summary>
/// Scrolls the main texture offset by xSpeed and ySpeed units per second.
/// </summary>
public class TextureOffsetAnimation : MonoBehaviour 
{
	public float xSpeed, ySpeed;
		
	// Update is called once per frame
	void Update () 
	{
		Vector2 o = GetComponent<MeshRenderer>().material.mainTextureOffset;
		o.x += xSpeed * Time.deltaTime;
		o.y += ySpeed * Time.deltaTime;
		GetComponent<MeshRenderer>().material.mainTextureOffset = o;
	}
}
