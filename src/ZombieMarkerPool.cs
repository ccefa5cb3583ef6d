/*
 * Keeps a growing pool of marker objects copied from the Resources prefab "ZombieMarker". Fill
 * adds inactive copies under the pool, Get activates and returns the first inactive one, and Put
 * reparents and deactivates a marker so that Get can reuse it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieMarkerPool : MonoBehaviour
{
    public static ZombieMarkerPool instance;

    AlwaysLookAt sample;

    List<AlwaysLookAt> zombieMarkers = new List<AlwaysLookAt>();

    void Awake()
    {
        instance = this;
    }

    public void Fill(int count = 20)
    {
        if (sample == null)
        {
            sample = Resources.Load<AlwaysLookAt>("ZombieMarker");
        }

        for (int i = 0; i < count; i++)
        {
            AlwaysLookAt marker = Instantiate(sample);
            marker.gameObject.SetActive(false);
            marker.transform.parent = transform;
            zombieMarkers.Add(marker);
        }
    }

    public AlwaysLookAt Get()
    {
        for (int i = 0; i < zombieMarkers.Count; i++)
        {
            if (!zombieMarkers[i].gameObject.activeInHierarchy)
            {
                zombieMarkers[i].gameObject.SetActive(true);

                return zombieMarkers[i];
            }
        }

        // When every pooled marker is already active, one more is made. Because it is appended
        // last, that new marker is the one activated and returned.
        Fill(1);

        zombieMarkers[zombieMarkers.Count - 1].gameObject.SetActive(true);
        return zombieMarkers[zombieMarkers.Count - 1];
    }

    public void Put(AlwaysLookAt marker)
    {
        marker.transform.parent = transform;
        marker.gameObject.SetActive(false);
    }
}
