/*
 * Two serializable enums: a single or dual mode, and a none, horizontal or vertical split.
 */
using UnityEngine;
using System;

[Serializable]
public enum LUTMode
{
	Single = 0, 
	Dual = 1 
}

[Serializable]
public enum LUTSplit
{
	None = 0, 
	Horizontal = 1, 
	Vertical = 2 
}
