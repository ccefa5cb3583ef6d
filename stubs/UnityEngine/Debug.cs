// Stands in for the Unity engine: Debug, printing one line per call on standard output (warnings
// and errors with a prefix, exceptions as "Type: message (at the throwing method)").
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object s_Lock = new object();
        static void Write(string prefix, object message)
        {
            lock (s_Lock) Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            var at = exception.TargetSite;
            Write("Error: ", exception.GetType().Name + ": " + exception.Message.Replace('\n', ' ')
                + (at == null ? "" : " (at " + at.DeclaringType?.Name + "." + at.Name + ")"));
        }
    }
}
