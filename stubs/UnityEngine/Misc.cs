// Stands in for the Unity engine (UnityEngine.dll): the on-screen keyboard and the engine's
// exception type.
namespace UnityEngine
{
    // No one types on a headless device: the keyboard closes at once, confirmed, with the text it
    // was opened with.
    public class TouchScreenKeyboard
    {
        public string text { get; set; }
        public bool active { get; set; }
        public bool wasCanceled { get; private set; }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default) =>
            new TouchScreenKeyboard { text = text ?? "" };
    }

    public class UnityException : System.Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
