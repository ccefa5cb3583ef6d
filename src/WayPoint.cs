/*
 * Plain per-waypoint data: animation names, a rotation flag and a waiting time that defaults to
 * -1.
 */
using UnityEngine;

public class WayPoint : MonoBehaviour
{
    public string[] overrideAnims;
    public bool overrideRotation;
    public int waitingTime = -1;
}
