// Stand-in for the core of Lean Touch (namespace Lean.Touch: LeanTouch, LeanFinger, LeanDragTrail), the part the game's
// Lean files build on. LeanTouch tracks the fingers (the held touches, or the left mouse button when there are none) from
// UnityEngine.Input each frame and raises OnFingerDown/OnFingerUp.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
	public class LeanTouch : MonoBehaviour
	{
		// Touch deltas are scaled to this screen density, so ScaledDeltaScreenPosition moves alike on every screen.
		public const float ReferenceDpi = 200f;

		// The fingers touching the screen this frame.
		public static List<LeanFinger> Fingers = new List<LeanFinger>();

		public static event Action<LeanFinger> OnFingerDown;
		public static event Action<LeanFinger> OnFingerUp;

		public static float ScalingFactor
		{
			get { return Screen.dpi > 0f ? ReferenceDpi / Screen.dpi : 1f; }
		}

		protected virtual void Update()
		{
			List<LeanFinger> seen = new List<LeanFinger>();
			if (Input.touchCount > 0)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					// A touch that ended this frame still moves its finger, then lets it go below.
					UnityEngine.Touch touch = Input.GetTouch(i);
					LeanFinger finger = Track(touch.fingerId, touch.position);
					if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
						seen.Add(finger);
				}
			}
			else if (Input.GetMouseButton(0))
			{
				seen.Add(Track(-1, Input.mousePosition));
			}

			for (int i = Fingers.Count - 1; i >= 0; i--)
			{
				LeanFinger finger = Fingers[i];
				if (seen.Contains(finger))
					continue;
				Fingers.RemoveAt(i);
				if (OnFingerUp != null)
					OnFingerUp(finger);
			}
		}

		private static LeanFinger Track(int index, Vector2 position)
		{
			LeanFinger finger = Fingers.Find(f => f.Index == index);
			if (finger == null)
			{
				finger = new LeanFinger(index, position);
				Fingers.Add(finger);
				if (OnFingerDown != null)
					OnFingerDown(finger);
			}
			else
			{
				finger.Move(position, Time.deltaTime);
			}
			return finger;
		}
	}

	public class LeanFinger
	{
		public int Index;
		public float Age;
		public Vector2 StartScreenPosition;
		public Vector2 LastScreenPosition;
		public Vector2 ScreenPosition;

		// The screen position at each age, one per frame, for GetSnapshotDelta and trails.
		internal readonly List<float> SnapshotAges = new List<float>();
		internal readonly List<Vector2> SnapshotPositions = new List<Vector2>();

		public LeanFinger(int index, Vector2 position)
		{
			Index = index;
			StartScreenPosition = LastScreenPosition = ScreenPosition = position;
			SnapshotAges.Add(0f);
			SnapshotPositions.Add(position);
		}

		internal void Move(Vector2 position, float deltaTime)
		{
			Age += deltaTime;
			LastScreenPosition = ScreenPosition;
			ScreenPosition = position;
			SnapshotAges.Add(Age);
			SnapshotPositions.Add(position);
		}

		// Movement in pixels since the last frame.
		public Vector2 DeltaScreenPosition
		{
			get { return ScreenPosition - LastScreenPosition; }
		}

		public Vector2 ScaledDeltaScreenPosition
		{
			get { return DeltaScreenPosition * LeanTouch.ScalingFactor; }
		}

		// Movement over the last deltaTime seconds (from the start when the finger is younger).
		public Vector2 GetSnapshotDelta(float deltaTime)
		{
			int i = SnapshotAges.Count - 1;
			while (i > 0 && SnapshotAges[i] > Age - deltaTime)
				i--;
			return ScreenPosition - SnapshotPositions[i];
		}

		public Ray GetRay(Camera camera = null)
		{
			if (camera == null)
				camera = Camera.main;
			return camera.ScreenPointToRay(ScreenPosition);
		}

		public Vector3 GetWorldPosition(float distance, Camera camera = null)
		{
			return ToWorld(ScreenPosition, distance, camera);
		}

		public Vector3 GetStartWorldPosition(float distance, Camera camera = null)
		{
			return ToWorld(StartScreenPosition, distance, camera);
		}

		internal static Vector3 ToWorld(Vector2 screenPosition, float distance, Camera camera)
		{
			if (camera == null)
				camera = Camera.main;
			return camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, distance));
		}
	}

	// Keeps a LineRenderer per finger, on a child object, and has WritePositions fill it each frame; by default the
	// finger's path, at Distance from the camera.
	public class LeanDragTrail : MonoBehaviour
	{
		public float Distance = 10f;

		private readonly Dictionary<LeanFinger, LineRenderer> lines = new Dictionary<LeanFinger, LineRenderer>();

		protected virtual void LateUpdate()
		{
			foreach (LeanFinger gone in new List<LeanFinger>(lines.Keys))
			{
				if (LeanTouch.Fingers.Contains(gone))
					continue;
				Destroy(lines[gone].gameObject);
				lines.Remove(gone);
			}
			foreach (LeanFinger finger in LeanTouch.Fingers)
			{
				LineRenderer line;
				if (!lines.TryGetValue(finger, out line))
				{
					GameObject child = new GameObject("Finger " + finger.Index);
					child.transform.parent = transform;
					line = child.AddComponent<LineRenderer>();
					lines.Add(finger, line);
				}
				WritePositions(line, finger);
			}
		}

		protected virtual void WritePositions(LineRenderer line, LeanFinger finger)
		{
			line.SetVertexCount(finger.SnapshotPositions.Count);
			for (int i = 0; i < finger.SnapshotPositions.Count; i++)
				line.SetPosition(i, LeanFinger.ToWorld(finger.SnapshotPositions[i], Distance, null));
		}
	}
}
