// Stand-in for the Unity engine: the device (Screen, SystemInfo, SleepTimeout, Handheld) and the Android bridge
// (AndroidJavaClass/AndroidJavaObject: calls do nothing and return defaults, as there is no Java side here, but the
// device's uptime).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; } = 640;

        public static int height { get; } = 1136;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        // EngineHost.DeviceUniqueIdentifier: stable for this machine unless the host sets another.
        public static string deviceUniqueIdentifier
        {
            get
            {
                return EngineHost.DeviceUniqueIdentifier;
            }
        }

        public static int systemMemorySize
        {
            get
            {
                return 2048;
            }
        }
    }

    public enum FullScreenMovieControlMode
    {
        Full = 0,
        Minimal = 1,
        CancelOnInput = 2,
        Hidden = 3
    }

    public static class Handheld
    {
        // No movie plays here; the call returns at once.
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            return true;
        }
    }

    public class AndroidJavaObject
    {
        private readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            // The game's Java side gives the device's uptime, which here is the real-time clock since the game started.
            if (methodName == "getDeviceRunningSeconds")
            {
                return (ReturnType)System.Convert.ChangeType(Time.realtimeSinceStartup, typeof(ReturnType));
            }
            return default(ReturnType);
        }

        // Static fields of the class are objects of the same (empty) kind, or default values.
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (typeof(FieldType) == typeof(AndroidJavaObject))
            {
                return (FieldType)(object)new AndroidJavaObject(m_ClassName + "." + fieldName);
            }
            return default(FieldType);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}
