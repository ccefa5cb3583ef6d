// Stands in for the Unity engine (UnityEngine.dll, UnityEngine.Audio): audio sources, clips, the
// listener, settings and the mixer. Nothing is heard: a source keeps its settings and its play
// position runs on the unscaled clock (Time.realtimeSinceStartup) until the clip's length.
namespace UnityEngine
{
    // No sound files ship, so a source without a clip gets a blank one of PlaceholderLength seconds.
    public class AudioClip : Object
    {
        public const float PlaceholderLength = 1f;
        public float length = PlaceholderLength;
    }

    public class AudioSource : Behaviour
    {
        AudioClip clipValue;
        bool playing, paused;
        double startAt;
        float pausedTime;
        public float volume = 1, pitch = 1;
        public bool loop;

        public AudioClip clip { get => clipValue ??= new AudioClip { name = name }; set => clipValue = value; }
        static double Now => Time.realtimeSinceStartup;
        float Elapsed => (float)(Now - startAt) * pitch;
        public bool isPlaying => playing && !paused && Now >= startAt && (loop || Elapsed < clip.length);
        public float time
        {
            get => paused ? pausedTime : !playing || Now < startAt ? 0 : loop && clip.length > 0 ? Elapsed % clip.length : System.Math.Min(Elapsed, clip.length);
            set { if (paused || !playing) pausedTime = value; else startAt = Now - value / pitch; }
        }

        public void Play() => PlayScheduled(Now);
        public void PlayScheduled(double dspTime) { playing = true; paused = false; startAt = dspTime - pausedTime / pitch; pausedTime = 0; }
        public void SetScheduledStartTime(double dspTime) { if (playing) startAt = dspTime; }
        public void Stop() { playing = paused = false; pausedTime = 0; }
        public void Pause() { if (playing && !paused) { pausedTime = time; paused = true; } }
        public void UnPause() { if (paused) { paused = false; startAt = Now - pausedTime / pitch; pausedTime = 0; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public struct AudioConfiguration
    {
        public int sampleRate;
    }

    public static class AudioSettings
    {
        static AudioConfiguration config = new AudioConfiguration { sampleRate = 48000 };
        public static double dspTime => Time.realtimeSinceStartup;
        public static AudioConfiguration GetConfiguration() => config;
        public static bool Reset(AudioConfiguration c) { config = c; return true; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object { }

    // Keeps its snapshots by name; nothing is heard, so a transition changes nothing.
    public class AudioMixer : Object
    {
        readonly System.Collections.Generic.Dictionary<string, AudioMixerSnapshot> snapshots = new System.Collections.Generic.Dictionary<string, AudioMixerSnapshot>();
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            if (!snapshots.TryGetValue(name, out var s)) snapshots[name] = s = new AudioMixerSnapshot { name = name };
            return s;
        }
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
    }
}
