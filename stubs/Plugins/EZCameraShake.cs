// Stand-in for EZ Camera Shake (namespace EZCameraShake: CameraShaker, CameraShakeInstance, and the game's
// CameraShakeParams beside it). The package's CameraShakeState and CameraUtilities stay in src/EZCameraShake, out of
// reach of this assembly, which the game's assembly references.
// Each shake is a smooth random wobble scaled by its magnitude and fade; CameraShaker adds the sum to its transform every Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
	// One shake's settings, edited in the inspector.
	[Serializable]
	public class CameraShakeParams
	{
		public string name;
		public float minMagnitude, maxMagnitude;
		public float minRoughness, maxRoughness;
		public float fadeInDuration, fadeOutDuration;
		public Vector3 PositionInfluence, RotationInfluence;
	}

	public class CameraShakeInstance
	{
		public float Magnitude, Roughness;
		public Vector3 PositionInfluence, RotationInfluence;

		private readonly float fadeInDuration;
		private readonly float fadeOutDuration;
		private readonly bool once;
		private bool sustain = true;
		private float fade, tick;
		private readonly Vector3 phase;

		public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime, bool once)
		{
			Magnitude = magnitude;
			Roughness = roughness;
			fadeInDuration = fadeInTime;
			fadeOutDuration = fadeOutTime;
			this.once = once;
			fade = fadeInTime > 0f ? 0f : 1f;
			phase = new Vector3(UnityEngine.Random.Range(0f, 6.3f), UnityEngine.Random.Range(0f, 6.3f), UnityEngine.Random.Range(0f, 6.3f));
		}

		// False once the shake has faded out.
		public bool IsActive
		{
			get { return sustain || fade > 0f; }
		}

		// The shake's offset for this frame, each axis in -Magnitude/2..Magnitude/2 times the fade.
		public Vector3 UpdateShake(float deltaTime)
		{
			// Sines of unrelated frequencies from random phases; Roughness sets how fast it wobbles.
			Vector3 noise = new Vector3(Mathf.Sin(tick * 1.7f + phase.x), Mathf.Sin(tick * 2.3f + phase.y), Mathf.Sin(tick * 2.9f + phase.z)) * 0.5f;
			tick += deltaTime * Roughness * fade;
			if (sustain)
			{
				fade = fadeInDuration > 0f ? Mathf.Min(1f, fade + deltaTime / fadeInDuration) : 1f;
				if (once && fade >= 1f)
					sustain = false;
			}
			else
			{
				fade = fadeOutDuration > 0f ? Mathf.Max(0f, fade - deltaTime / fadeOutDuration) : 0f;
			}
			return noise * Magnitude * fade;
		}
	}

	public class CameraShaker : MonoBehaviour
	{
		private readonly List<CameraShakeInstance> shakes = new List<CameraShakeInstance>();
		private Vector3 lastPosition, lastRotation;

		// A shake that fades in, then fades out at once.
		public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime, Vector3 posInfluence, Vector3 rotInfluence)
		{
			return Add(new CameraShakeInstance(magnitude, roughness, fadeInTime, fadeOutTime, true), posInfluence, rotInfluence);
		}

		// A shake that fades in and goes on until Stop.
		public CameraShakeInstance StartShake(float magnitude, float roughness, float fadeInTime, Vector3 posInfluence, Vector3 rotInfluence)
		{
			return Add(new CameraShakeInstance(magnitude, roughness, fadeInTime, 0f, false), posInfluence, rotInfluence);
		}

		// Ends every shake and puts the transform back where the shakes found it.
		public void Stop()
		{
			shakes.Clear();
			Apply(Vector3.zero, Vector3.zero);
		}

		private CameraShakeInstance Add(CameraShakeInstance shake, Vector3 posInfluence, Vector3 rotInfluence)
		{
			shake.PositionInfluence = posInfluence;
			shake.RotationInfluence = rotInfluence;
			shakes.Add(shake);
			return shake;
		}

		protected virtual void Update()
		{
			Vector3 position = Vector3.zero, rotation = Vector3.zero;
			for (int i = shakes.Count - 1; i >= 0; i--)
			{
				CameraShakeInstance shake = shakes[i];
				Vector3 noise = shake.UpdateShake(Time.deltaTime);
				position += Vector3.Scale(noise, shake.PositionInfluence);
				rotation += Vector3.Scale(noise, shake.RotationInfluence);
				if (!shake.IsActive)
					shakes.RemoveAt(i);
			}
			Apply(position, rotation);
		}

		// Moves the transform from the last offset to the new one, so other movement of it is kept.
		private void Apply(Vector3 position, Vector3 rotation)
		{
			transform.localPosition += position - lastPosition;
			transform.localEulerAngles += rotation - lastRotation;
			lastPosition = position;
			lastRotation = rotation;
		}
	}
}
