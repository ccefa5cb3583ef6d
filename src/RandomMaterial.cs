/*
 * Gives the skinned mesh renderer a random shared material when Init is called.
 */
using UnityEngine;

public class RandomMaterial : MonoBehaviour 
{	
	public SkinnedMeshRenderer smr;
	public Material[] materials;
			
	public void Init()
	{		
		smr.sharedMaterial = materials[Random.Range(0, materials.Length)];
	}
}
