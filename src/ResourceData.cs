/*
 * Serializable record pairing two integer IDs with a path string.
 */
using UnityEngine;
using System;

[Serializable]
public class ResourceData
{
    public int ID;
    public int ID2;
    public string Path;
}
