// Stand-in for PigeonCoopToolkit's Better Trails (namespace PigeonCoopToolkit.Effects.Trails: TrailRenderer_Base, Trail).
// A trail records its object's positions while Emit is on and forgets each after Lifetime seconds; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	public class TrailRenderer_Base : MonoBehaviour
	{
		public bool Emit = true;
		public float Lifetime = 1f;

		protected readonly List<Vector3> points = new List<Vector3>();
		protected readonly List<float> times = new List<float>();

		protected virtual void Update()
		{
			while (times.Count > 0 && Time.time - times[0] > Lifetime)
			{
				times.RemoveAt(0);
				points.RemoveAt(0);
			}
			if (Emit)
			{
				points.Add(transform.position);
				times.Add(Time.time);
			}
		}

		// Moves every recorded point by t, so the trail jumps along with its object.
		public void Translate(Vector3 t)
		{
			for (int i = 0; i < points.Count; i++)
				points[i] += t;
		}
	}

	public class Trail : TrailRenderer_Base
	{
	}
}
