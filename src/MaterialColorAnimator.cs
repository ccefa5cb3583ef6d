using UnityEngine;

public class MaterialColorAnimator : MonoBehaviour 
{
	public Color color;
	public Renderer renderer;
	public bool useSharedMaterial;

	private Material mat;

	// Use this for initialization
	void Start () 
	{
		// The shared material changes every renderer that uses it; renderer.material gives this
		// renderer its own copy.
		if(useSharedMaterial)
		{
			mat = renderer.sharedMaterial;
		}
		else
		{
			mat = renderer.material;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The material is chosen once in Start, so toggling useSharedMaterial later has no effect.
		mat.color = color;
	}
}
