/*
 * Blends scene fog toward the values of the road passed to UpdateRoadEffects. At distance 0 it
 * snaps fog to that road at once. Otherwise, when the road's fog color or range differs from the
 * last applied values, it starts ChangeFog, which interpolates from the previous values as the
 * shared distance field advances. The applied values are then saved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoadEffect : MonoBehaviour
{
	private float distance;
	private float lastRFogMin = -1;
	private float lastRFogMax = -1;
	private Color lastRColor = Color.white;

	private void Start ()
	{
	}

	public void Init ()
	{
	}
	
	public void Reset ()
	{
		lastRFogMin = -1;
		lastRFogMax = -1;
		lastRColor = Color.white;
		
		distance = 0f;
	}

	public void UpdateRoadEffects (Road road, float rDist, float rRoadDist, float d, float dDiff)
	{
		
		distance = d;
		if (road == null) {
			return;
		}
		
		bool saveColors = false;

		if (d == 0f) {
			StopAllCoroutines ();
			StartCoroutine (ChangeFog (road, lastRColor, lastRFogMin, lastRFogMax, 0f, instant: true));
			saveColors = true;
		} 
		else if (lastRColor != road.fogColor
           || lastRFogMin != road.GetFogMin ()
           || lastRFogMax != road.GetFogMax ()) {

			// A blend starts only when rDist has reached rRoadDist and dDiff is not negative;
			// saving the values afterwards keeps the same road from starting another blend.
			if (rDist > 0f && rDist >= rRoadDist && dDiff >= 0) {
				StartCoroutine (ChangeFog (road, lastRColor, lastRFogMin, lastRFogMax, dDiff));
				saveColors = true;
			}
		}

		if (saveColors) {
			lastRColor = road.fogColor;
			lastRFogMax = road.GetFogMax ();
			lastRFogMin = road.GetFogMin ();
		}
	}

	public IEnumerator ChangeFog (Road from, 
		                      Color lastC, float lastFogMin, float lastFogMax, 
	                          float dDiff, bool instant = false)
	{
		Debug.Log ("cucc");
		var actFogMax = from.GetFogMax ();
		var actFogMin = from.GetFogMin ();

		if (!instant && dDiff > 0f) {
			var cam = Camera.main;
			var t = 0f;
			var step = 0.01f;
			var lastDistance = distance;
			while (t < dDiff) {
				// Progress is measured in distance travelled, not time; e.g. dDiff 40 with 10
				// units covered gives val 0.25. A backward step, as after a reset, jumps t to
				// dDiff, so this pass applies the target and the loop ends.
				t += distance - lastDistance;
				lastDistance = distance;
				if (t < 0) {
					t = dDiff;
				}
				var val = Mathf.Clamp (t / dDiff, 0f, 1f);
				if (RenderSettings.fogColor != from.fogColor) {
					RenderSettings.fogColor = Color.Lerp (lastC, from.fogColor, val);
				}
				
				if (RenderSettings.fogStartDistance != actFogMin) {
					RenderSettings.fogStartDistance = Util.Lerp (lastFogMin, actFogMin, val) * (cam.farClipPlane / 300f);
				}
				
				if (RenderSettings.fogEndDistance != actFogMax) {
					RenderSettings.fogEndDistance = Util.Lerp (lastFogMax, actFogMax, val) * (cam.farClipPlane / 300f);
				}
				yield return new WaitForSeconds (step);
			} 
		} else {
			RenderSettings.fogColor = from.fogColor;
			var scale = Camera.main.farClipPlane / 300f;
			RenderSettings.fogStartDistance = actFogMin * scale;
			RenderSettings.fogEndDistance = actFogMax * scale;
		}
	}
}
