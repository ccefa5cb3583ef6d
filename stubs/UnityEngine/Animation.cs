// Stands in for the Unity engine (UnityEngine.dll): legacy Animation, its states and clips, curves.
// No art ships, so a clip named but never added is a blank placeholder clip of PlaceholderLength
// seconds; a played state runs for its length in game time (Time.time) and then stops.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public const float PlaceholderLength = 1f;
        public float length = PlaceholderLength;
    }

    public class AnimationState
    {
        internal float startTime, stoppedTime;
        internal bool playing;
        public string name;
        public AnimationClip clip;
        public float speed = 1;
        public float length => clip != null ? clip.length : 0;
        // Game time elapsed in the clip; it runs from startTime while playing.
        public float time
        {
            get => playing ? (Time.time - startTime) * speed : stoppedTime;
            set { if (playing) startTime = Time.time - (speed != 0 ? value / speed : 0); else stoppedTime = value; }
        }
        /// <summary>
        /// A state stops counting as running once its length has passed, even for a looping clip,
        /// which Unity keeps playing.
        /// </summary>
        internal bool IsRunning => playing && Time.time >= startTime && (speed == 0 || Time.time < startTime + length / System.Math.Abs(speed));
        internal void Start(float at) { playing = true; startTime = at; }
        internal void Stop() { playing = false; stoppedTime = 0; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();
        AnimationClip defaultClip;

        public AnimationClip clip
        {
            get => defaultClip ??= states.Count > 0 ? states[0].clip : new AnimationClip { name = name };
            set => defaultClip = value;
        }
        /// <summary>
        /// An unknown name gets a new placeholder state here; Unity's indexer returns null.
        /// </summary>
        public AnimationState this[string name] => State(name);
        public bool isPlaying { get { foreach (var s in states) if (s.IsRunning) return true; return false; } }

        AnimationState State(string stateName)
        {
            foreach (var s in states) if (s.name == stateName) return s;
            return AddState(new AnimationClip { name = stateName }, stateName);
        }
        AnimationState AddState(AnimationClip c, string stateName)
        {
            var s = new AnimationState { name = stateName, clip = c ?? new AnimationClip { name = stateName } };
            states.Add(s);
            return s;
        }

        public void AddClip(AnimationClip c, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            AddState(c, newName);
        }
        public int GetClipCount() => states.Count;
        public AnimationClip GetClip(string clipName) => State(clipName).clip;
        public bool IsPlaying(string stateName) { foreach (var s in states) if (s.name == stateName) return s.IsRunning; return false; }

        public bool Play() { var c = clip; return Play(states.Find(s => s.clip == c) ?? AddState(c, c.name)); }
        public bool Play(string animation) => Play(State(animation));
        bool Play(AnimationState st)
        {
            foreach (var s in states) if (s != st) s.Stop();
            st.Start(Time.time);
            return true;
        }
        public void CrossFade(string animation) => Play(animation);
        /// <summary>
        /// fadeLength is ignored and the switch is instant; Unity cross-fades over fadeLength
        /// seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public AnimationState CrossFadeQueued(string animation) => CrossFadeQueued(animation, 0.3f);
        // The queued state starts when the states now playing end.
        public AnimationState CrossFadeQueued(string animation, float fadeLength)
        {
            var st = State(animation);
            float end = Time.time;
            foreach (var s in states)
                if (s != st && s.IsRunning) end = System.Math.Max(end, s.startTime + s.length / System.Math.Max(0.0001f, System.Math.Abs(s.speed)));
            st.Start(end);
            return st;
        }
        /// <summary>
        /// targetWeight is ignored and the state only starts if stopped, while Unity fades its
        /// weight toward targetWeight.
        /// </summary>
        public void Blend(string animation, float targetWeight)
        {
            var st = State(animation);
            if (!st.playing) st.Start(Time.time);
        }
        public void Stop() { foreach (var s in states) s.Stop(); }
        public IEnumerator GetEnumerator() => states.GetEnumerator();
    }

    public class Animator : Behaviour { }

    // Evaluates by linear interpolation between keys, clamped at the ends.
    public class AnimationCurve
    {
        readonly List<(float time, float value)> keyList = new List<(float, float)>();
        public int AddKey(float time, float value)
        {
            int i = 0;
            while (i < keyList.Count && keyList[i].time < time) i++;
            if (i < keyList.Count && keyList[i].time == time) return -1;
            keyList.Insert(i, (time, value));
            return i;
        }
        /// <summary>
        /// Unity follows the keys' tangents between keys, so values there can differ from this
        /// straight-line result.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keyList.Count == 0) return 0;
            if (t <= keyList[0].time) return keyList[0].value;
            for (int i = 1; i < keyList.Count; i++)
                if (t < keyList[i].time)
                {
                    var (a, b) = (keyList[i - 1], keyList[i]);
                    return a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
                }
            return keyList[keyList.Count - 1].value;
        }
    }
}
