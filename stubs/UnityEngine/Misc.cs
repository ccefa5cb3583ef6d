// Stands in for the Unity engine (UnityEngine.dll): the on-screen keyboard and the engine's
// exception type.
namespace UnityEngine
{
    // The keyboard stays open until the start types on it (Host.Type): it then takes the typed text
    // and closes, confirmed, as a phone's keyboard does on Done.
    public class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard s_Open;
        public string text { get; set; }
        public bool active { get; set; }
        public bool wasCanceled { get; private set; }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default) =>
            s_Open = new TouchScreenKeyboard { text = text ?? "", active = true };
    }

    public class UnityException : System.Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
