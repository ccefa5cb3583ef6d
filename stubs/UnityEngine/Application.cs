// Stands in for the Unity engine: Application. The player answers as an Android device; LoadLevel
// takes effect at the start of the next frame (Host.cs); persistentDataPath is set by the start.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static void LoadLevel(string name) { Host.RequestLoad(name); }
        public static int loadedLevel { get { return Host.s_SceneIndex; } }
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-persistent");
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static void Quit() { Host.ApplicationQuit(); }
        public static void OpenURL(string url) { }
        // There is no rendered frame to capture.
        public static void CaptureScreenshot(string filename) { }
    }
}
