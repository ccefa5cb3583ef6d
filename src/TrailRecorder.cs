using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Records positions at most once per minDelay seconds, saves them to PlayerPrefs under the key in
/// name, and can reload and draw them as a red gizmo line. Init or Load must run before AddPoint or
/// Save, because the list starts null.
/// </summary>
public class TrailRecorder : MonoBehaviour
{
	public float minDelay = 0.5f;
	
	List<Vector3> trail;
	float lastAddTime;
		
	public string name = "trail";
	
	public static TrailRecorder Instance;
	
	void Awake()
	{
		// The most recently woken recorder becomes the shared Instance.
		Instance = this;
	}
	
	public void Init()
	{
		trail = new List<Vector3>();
	}
	
	public void AddPoint(Vector3 pos)
	{
		if(Time.time - lastAddTime < minDelay)
			return;
				
		trail.Add(pos);
		lastAddTime = Time.time;
	}
	
	public void Save()
	{
		string str = string.Empty;
		for(int i=0; i<trail.Count; i++)
		{
			// Each point is written as x,y,z in invariant culture and followed by '#', so (1.5, 0,
			// -2) becomes 1.5,0,-2#.
			str += trail[i].x.ToString(CultureInfo.InvariantCulture) + "," + trail[i].y.ToString(CultureInfo.InvariantCulture) + "," + trail[i].z.ToString(CultureInfo.InvariantCulture);
			str += "#";
		}
		PlayerPrefs.SetString(name, str);
	}
	
	[ContextMenu("Load")]
	public void Load()
	{		
		trail = new List<Vector3>();
		
		string str = PlayerPrefs.GetString(name, string.Empty);
		
		char[] separators = new char[]{'#'};
		char[] ci = new char[]{','};
		
		var data = str.Split(separators);
		// The trailing '#' leaves an empty last entry, which this bound skips.
		for(int i=0; i<data.Length-1; i++)
		{
			var p = data[i].Split(ci);
			Vector3 pos = new Vector3(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture));
			trail.Add(pos);
		}
	}

	void OnDrawGizmos() 
	{
		if(trail == null || trail.Count < 2)
			return;
		
		Gizmos.color = Color.red;    
        
		var pos = transform.position;			
		for(int i=0; i<trail.Count-1; i++)
		{			
			// Points are drawn offset by this object's current position.
			Gizmos.DrawLine(trail[i] + pos, trail[i + 1] + pos);
		}
    }	
}
