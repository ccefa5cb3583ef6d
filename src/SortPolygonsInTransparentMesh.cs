/*
 * Reorders the attached mesh's triangles from highest to lowest key when run from the component's
 * context menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class SortPolygonsInTransparentMesh : MonoBehaviour 
{
	[ContextMenu("Sort Polygons")]
	public void SortPolys()
	{
		Mesh m = GetComponent<MeshFilter>().mesh;
		List<int> allTriangles = new List<int>(m.triangles);
		List<Poly> polys = new List<Poly>();
		
		for(int i=0; i<allTriangles.Count; i+=3)
		{
			Poly p = new Poly();
			p.i1 = allTriangles[i];
			p.i2 = allTriangles[i+1];
			p.i3 = allTriangles[i+2];		
			// The key uses only the first vertex and weights depth heavily: a first vertex at z =
			// 1, x = -3 gives 1 * 100 + 3 = 103.
			p.z = m.vertices[allTriangles[i]].z*100 + Mathf.Abs(m.vertices[allTriangles[i]].x);
			polys.Add(p);
		}	
		
		// Sorts in descending order of key.
		polys.Sort((i,j) => i.z > j.z ? -1 : 1);	
		
		allTriangles.Clear();
		for(int i=0; i<polys.Count; i++)
		{
			allTriangles.Add(polys[i].i1);
			allTriangles.Add(polys[i].i2);
			allTriangles.Add(polys[i].i3);			
		}
		
		m.triangles = allTriangles.ToArray();
	}
	
	class Poly
	{
		public int i1, i2, i3;
		public float z;
	}
}
