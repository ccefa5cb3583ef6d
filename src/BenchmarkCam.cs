/*
 * Moves the object along +z at five units per second.
 */
using UnityEngine;

public class BenchmarkCam : MonoBehaviour {
    
    void Update() {
        var pos = transform.position;
        pos.z += Time.deltaTime * 5;
        
        transform.position = pos;
    }
}
