namespace PelviRio
{
    /// <summary>
    /// The game's log: every message goes to the engine's console.
    /// </summary>
    public static class GameDebug
    {
        public static void Log(string message)
        {
            UnityEngine.Debug.Log(message);
        }

        /// <summary>
        /// Logs one named value of a subject, e.g. Log("StartDateTime", "WeekBattleId", value).
        /// </summary>
        public static void Log(string name, string subject, string value)
        {
            // The subject comes first in the output, e.g. "[WeekBattleId] StartDateTime: 5".
            UnityEngine.Debug.Log(string.Format("[{0}] {1}: {2}", subject, name, value));
        }

        public static void LogWarning(string message)
        {
            UnityEngine.Debug.LogWarning(message);
        }

        public static void LogError(string message)
        {
            UnityEngine.Debug.LogError(message);
        }

        public static void Assert(bool condition, string message)
        {
            // This only logs an error; execution continues even when the condition fails.
            if (!condition)
            {
                UnityEngine.Debug.LogError("Assert failed: " + message);
            }
        }
    }
}
