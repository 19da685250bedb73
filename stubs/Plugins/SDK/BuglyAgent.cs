// Stand-in for the Bugly crash-reporting SDK's BuglyAgent: nothing is reported; each call is only logged.
using UnityEngine;

public static class BuglyAgent
{
    public delegate void LogCallbackDelegate(string condition, string stackTrace, LogType type);

    private static bool s_DebugMode;
    /// <summary>
    /// Kept but never called here; Bugly itself passes it the logs it captures.
    /// </summary>
    private static LogCallbackDelegate s_LogCallback;

    public static void ConfigDebugMode(bool enable)
    {
        s_DebugMode = enable;
        Debug.Log("[BuglyAgent] debug mode " + enable);
    }

    public static void RegisterLogCallback(LogCallbackDelegate callback)
    {
        s_LogCallback = callback;
        Debug.Log("[BuglyAgent] log callback registered");
    }

    public static void InitWithAppId(string appId)
    {
        Debug.Log("[BuglyAgent] init with app id " + appId + (s_DebugMode ? " (debug)" : string.Empty));
    }

    public static void EnableExceptionHandler()
    {
        Debug.Log("[BuglyAgent] exception handler enabled" + (s_LogCallback != null ? " with a log callback" : string.Empty));
    }
}
