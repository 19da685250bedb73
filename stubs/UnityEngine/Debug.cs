// Stand-in for the Unity engine: Debug and LogType. Messages go to EngineHost.LogHandler, or else to standard error.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception);
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write(LogType.Assert, "Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write(LogType.Assert, message);
            }
        }

        /// <summary>
        /// Only the message text is passed on, with no stack trace, while Unity's log adds one
        /// after each message.
        /// </summary>
        private static void Write(LogType type, object message)
        {
            string text = message is null ? "Null" : message.ToString();
            Action<LogType, string> handler = EngineHost.LogHandler;
            if (handler is object)
            {
                handler(type, text);
                return;
            }
            Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text);
        }
    }
}
