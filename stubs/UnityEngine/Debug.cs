using System;

namespace UnityEngine {
    /// <summary>The player log, on standard error.</summary>
    public static class Debug {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }
}
