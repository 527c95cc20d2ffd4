// Stand-in for UnityEngine.Debug: the log goes to the console (errors to standard error).
// Tests may listen to logMessageReceived, as in Unity.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static event Action<string, string, LogType> logMessageReceived;

        public static void Log(object message) => Write(LogType.Log, message);

        /// <summary>
        /// The context object is ignored in this stub, as in the other context overloads; Unity
        /// uses it to highlight that object in the Editor console.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);

        public static void LogWarning(object message) => Write(LogType.Warning, message);

        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);

        public static void LogError(object message) => Write(LogType.Error, message);

        public static void LogError(object message, Object context) => Write(LogType.Error, message);

        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);

        private static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            var line = type == LogType.Log ? text : $"{type}: {text}";
            if (type == LogType.Log || type == LogType.Warning) Console.Out.WriteLine(line);
            else Console.Error.WriteLine(line);
            logMessageReceived?.Invoke(text, message is Exception e ? e.StackTrace : "", type);
        }
    }
}
