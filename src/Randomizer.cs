/*
 * Picks a random mesh, material and child object for this game object, in Start if AutoInit is set
 * or when Init is called, then removes the component.
 */
using UnityEngine;

public class Randomizer : MonoBehaviour 
{
	public Mesh[] meshes = new Mesh[0];
	public Material[] materials = new Material[0];
	public GameObject[] gos = new GameObject[0];

	public bool AutoInit = true;
	bool initied = false;

	// Use this for initialization
	void Start () 
	{
		if(AutoInit)
			Init();
	}
	
	public void Init () 
	{
		if(initied)
			return;

		initied = true;
		// A list takes effect only with two or more entries, and Random.Range excludes its upper
		// bound, so every index stays in range.
		if(meshes.Length > 1)
		{
			MeshFilter mf = GetComponent<MeshFilter>();
			mf.mesh = meshes[Random.Range(0, meshes.Length)];
		}
				
		if(materials.Length > 1)
		{
			if(this == null || this.gameObject == null)
				return;

			Renderer rend = GetComponent<Renderer>();
			if(rend != null)
			{
				rend.material = materials[Random.Range(0, materials.Length)];		 
			}
		}
	
		if(gos.Length > 1)
		{
			var i = Random.Range(0, gos.Length);
			// Destroys every listed object except the one at index i.
			for(int j=gos.Length-1; j>=0; j--)
			{
				if(j != i)
					Destroy(gos[j]);
			}
		}
				
		Destroy(this);
	}
}
