/*
 * Moves every vertex influence from boneFrom to boneTo on a skinned mesh, run from the component's
 * context menu: the bones' indices are looked up in the renderer's bone list, matching bone
 * indices are rewritten, and the result goes on a copy of the mesh.
 */
using UnityEngine;

public class VertexTranslate : MonoBehaviour
{
    public Transform boneFrom;
    public Transform boneTo;
    public SkinnedMeshRenderer skinnedMesh;
    private int boneID_From;
    private int boneID_To;

    private void FindBoneIDs()
    {
        // A bone missing from the list leaves its id at the previous value, which is 0 the first
        // time, so bone 0 would be used.
        for (int i = 0; i < skinnedMesh.bones.Length; i++)
        {
            if (skinnedMesh.bones[i] == boneFrom)
            {
                boneID_From = i;
            }
            if (skinnedMesh.bones[i] == boneTo)
            {
                boneID_To = i;
            }
        }
    }

    [ContextMenu("Translate")]
    public void Translate()
    {
        FindBoneIDs();
        BoneWeight[] bws = skinnedMesh.sharedMesh.boneWeights;
        // Only bone indices change; each influence keeps its weight, now counted for boneTo.
        for (int i = 0; i < bws.Length; i++)
        {
            if (bws[i].boneIndex0 == boneID_From)
            {
                bws[i].boneIndex0 = boneID_To;
            }
            if (bws[i].boneIndex1 == boneID_From)
            {
                bws[i].boneIndex1 = boneID_To;
            }
            if (bws[i].boneIndex2 == boneID_From)
            {
                bws[i].boneIndex2 = boneID_To;
            }
            if (bws[i].boneIndex3 == boneID_From)
            {
                bws[i].boneIndex3 = boneID_To;
            }
        }
        // Copying the mesh first leaves the shared mesh asset untouched, and the rewritten weights
        // are set only on that copy.
        skinnedMesh.sharedMesh = Instantiate(skinnedMesh.sharedMesh) as Mesh;
        skinnedMesh.sharedMesh.boneWeights = bws;
    }
}
