// Stand-in for the Unity engine, so the library builds and runs outside it: only the members the
// library calls, writing to standard output in place of the Unity console.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for the base of Unity's objects, passed as a log context.
    /// </summary>
    public class Object
    {
    }

    /// <summary>
    /// Stands in for the Unity console: one line a call, naming the call, the message and the context.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("Log", message, null);
        }

        public static void Log(object message, Object context)
        {
            Write("Log", message, context);
        }

        public static void LogWarning(object message)
        {
            Write("LogWarning", message, null);
        }

        public static void LogWarning(object message, Object context)
        {
            Write("LogWarning", message, context);
        }

        public static void LogError(object message)
        {
            Write("LogError", message, null);
        }

        public static void LogError(object message, Object context)
        {
            Write("LogError", message, context);
        }

        private static void Write(string call, object message, Object context)
        {
            Console.WriteLine(context == null
                ? "Debug." + call + ": " + message
                : "Debug." + call + ": " + message + " (context: " + context + ")");
        }
    }
}
