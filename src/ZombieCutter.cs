/*
 * Severs a skinned zombie at one bone and can undo it, both in play and from the inspector context
 * menu. Cut rewrites the bone weights of the listed vertices on a copy of the shared mesh. It also
 * clones the joint's connected body without its children, points the CharacterJoint at the clone
 * and reparents the bone under it, saving what Revert needs. Revert restores the original mesh,
 * joint body, parent and local transform, then destroys the mesh copy and the clone; it does
 * nothing unless Cut ran.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class VertHelper {
	
	/// <summary>
	/// vID indexes the mesh's boneWeights, and the four indices replace that vertex's bone indices.
	/// </summary>
	public int vID;
	public int boneIndex0;	
	public int boneIndex1;	
	public int boneIndex2;	
	public int boneIndex3;	

}

public class ZombieCutter : MonoBehaviour {
	
	public List<VertHelper> vertices;
	public SkinnedMeshRenderer smr;
	public Transform bone;
	
	Mesh originalMesh;
	
	bool isCut = false;
	
	CharacterJoint cj;
	Rigidbody connection;
	
	Transform oParent;
	
	public GameObject go;
	
	Vector3 lastPos;
	Quaternion lastRot;
	Vector3 lastScl;
	
	[ContextMenu("Cut")]
	public void Cut()
	{
		if(isCut) return;
		
		isCut = true;
		
		int boneIndex = 0;
		for(int i = 0 ; i< smr.bones.Length ;i++)
		{
			if(smr.bones[i] == bone) 
			{
				boneIndex = i;
			}
		}
		
		originalMesh = smr.sharedMesh;
		
		// The edited weights go onto a new mesh instance, so the shared mesh asset keeps its
		// original weights.
		BoneWeight[] bwTmp = smr.sharedMesh.boneWeights;
		foreach(VertHelper v in  vertices)
		{
			bwTmp[v.vID].boneIndex0 = v.boneIndex0;
			bwTmp[v.vID].boneIndex1 = v.boneIndex1;
			bwTmp[v.vID].boneIndex2 = v.boneIndex2;
			bwTmp[v.vID].boneIndex3 = v.boneIndex3;
		}
		
		smr.sharedMesh = Instantiate(smr.sharedMesh) as Mesh;
		smr.sharedMesh.boneWeights = bwTmp;
		
		cj = bone.gameObject.GetComponent<CharacterJoint>();
		connection = cj.connectedBody;
		oParent = bone.transform.parent;
		go = Instantiate(connection.gameObject) as GameObject;

		// Children are removed from last to first so the remaining indices stay valid; edit mode
		// needs DestroyImmediate.
		for(int i = go.transform.childCount-1 ; i >=0; i--)
		{
			if(Application.isPlaying)
				Destroy(go.transform.GetChild(i).gameObject);
			else 
				DestroyImmediate(go.transform.GetChild(i).gameObject);
		}
		
		go.transform.position = connection.transform.position;
		go.transform.rotation = connection.transform.rotation;
		go.transform.localScale = connection.transform.localScale;
		go.GetComponent<Collider>().enabled = true;
		go.transform.parent = connection.transform.parent;
		go.gameObject.SetActive(true);

		cj.connectedBody = go.GetComponent<Rigidbody>();
		
		// The local transform is saved before reparenting so Revert can restore it exactly.
		lastPos = bone.transform.localPosition;
		lastRot = bone.transform.localRotation;
		lastScl = bone.transform.localScale;
		
		bone.transform.parent = go.transform ;
	}
	
	[ContextMenu("Revert")]
	public void Revert()
	{
		if(isCut) 
		{
			isCut = false;
			
			Mesh cutMesh = smr.sharedMesh;
			smr.sharedMesh = originalMesh;
			if(Application.isPlaying)
				Destroy(cutMesh);
			else 
				DestroyImmediate(cutMesh);
			cj.connectedBody = connection;

			bone.transform.parent = oParent;
			
			bone.transform.localPosition = lastPos;
			bone.transform.localRotation = lastRot;
			bone.transform.localScale = lastScl;
			
			if(Application.isPlaying)
				Destroy(go.gameObject);
			else 
				DestroyImmediate(go.gameObject);
		}
	}
}
