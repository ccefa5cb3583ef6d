// Stands in for the Unity engine (UnityEngine.dll): the on-screen keyboard, vibration and the
// engine's exception type.
namespace UnityEngine
{
    // No one types on a headless device: the keyboard closes at once, confirmed, with the text it
    // was opened with.
    public class TouchScreenKeyboard
    {
        public string text { get; set; }
        public bool active { get; set; }
        public bool done => !active;
        public bool wasCanceled { get; private set; }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default) =>
            new TouchScreenKeyboard { text = text ?? "" };
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public class UnityException : System.Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
