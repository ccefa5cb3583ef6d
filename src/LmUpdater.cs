/*
 * Swaps the materials on a set of renderers for per-road material instances as the object moves
 * into another road segment. SetLM asks the road generator for the road at the current z and
 * stores that road's boundary in needChange. It then rebuilds the materials, but only when forced
 * or when the road ID has changed. Update calls SetLM(false) each time the object crosses
 * needChange.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class LmUpdater : MonoBehaviour {
    private float needChange;
    public List<MeshRenderer> mRenderers = new List<MeshRenderer>();
    public List<SkinnedMeshRenderer> smRenderers = new List<SkinnedMeshRenderer>();
    public bool IsCar;
    /// <summary>
    /// Starts at a value cast from 100000, so the first non-forced call rebuilds unless a road has
    /// that ID.
    /// </summary>
    private Road.eID lastRoad = (Road.eID)100000;
    public bool mirror = false;
    public bool needFakeLight = true;
	
    public void SetLM(bool force = true) {
        // Early returns leave needChange as it was, which starts at 0, so Update may call SetLM
        // every frame until a road is found.
        if (GameLogic.Instance == null || GameLogic.Instance.roadGenerator == null) {
            return;
        }
        Road road = GameLogic.Instance.roadGenerator.GetRoad(transform.position.z);
        if (road == null)
            return;
        if (mirror == false) {
            // Moving toward +z, the switch point is the road's far end. With mirror set, Update
            // waits for z to drop below the road's start instead.
            needChange = road.transform.position.z + road.length;
        } else {
            needChange = road.transform.position.z;
        }
        if (force || lastRoad != road.ID) {
            lastRoad = road.ID;
            foreach (MeshRenderer r in mRenderers) {
                if (r == null)
                    continue;
                QualitySetting qs = r.GetComponent<QualitySetting>();
                // Only QualitySetting_Material components get User.Quality applied, and before the
                // materials are read.
                if (qs != null && qs is QualitySetting_Material) {
                    qs.SetQuality(User.Quality);
                }
                // A fresh array is built and assigned whole, because Unity's sharedMaterials
                // getter returns a copy and editing it would not change the renderer.
                Material[] arr = new Material[r.sharedMaterials.Length];
                for (int i = 0; i < arr.Length; i++) {
                    arr[i] = road.GetMaterialInstance(r.sharedMaterials[i]);
                    if (needFakeLight) {
                        // The fake-light values are written in every scene except build index 1.
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex != 1) {
                            arr[i].SetVector("_FakeLight", new Vector4(6, 10, 3.5f, 1));
                            arr[i].SetFloat("_FakeLightOn", 1f);
                        }
                    }
                }
                r.sharedMaterials = arr;
            }
            foreach (SkinnedMeshRenderer r in smRenderers) {
                if (r == null)
                    continue;
                // Skinned renderers get the same replacement but skip the quality step.
                Material[] arr = new Material[r.sharedMaterials.Length];
                for (int i = 0; i < arr.Length; i++) {
                    arr[i] = road.GetMaterialInstance(r.sharedMaterials[i]);
                    if (needFakeLight) {
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex != 1) {
                            arr[i].SetVector("_FakeLight", new Vector4(6, 10, 3.5f, 1));
                            arr[i].SetFloat("_FakeLightOn", 1f);
                        }
                    }
                }
                r.sharedMaterials = arr;
            }
        }
    }
	
    void Update() {
        if (mirror == false) {
            if (transform.position.z > needChange) {
                SetLM(false);
            }
        } else {
            if (transform.position.z < needChange) {
                SetLM(false);
            }
        }
    }
}
