// Stand-in for the Unity engine: Time. Game time advances by a fixed step of 1/30 s each frame that EngineHost runs;
// nothing waits in real time, so realtimeSinceStartup is game time too, plus the time the game slept in the background.
namespace UnityEngine
{
    public static class Time
    {
        private static float s_FixedDeltaTime = Engine.FrameTime;

        public static float deltaTime
        {
            get
            {
                return Engine.FrameTime;
            }
        }

        // FixedUpdate runs once a frame, so its step is the frame's step unless the game sets another value.
        public static float fixedDeltaTime
        {
            get
            {
                return s_FixedDeltaTime;
            }
            set
            {
                s_FixedDeltaTime = value;
            }
        }

        public static float time
        {
            get
            {
                return (float)Engine.GameTime;
            }
        }

        public static float realtimeSinceStartup
        {
            get
            {
                return (float)(Engine.GameTime + Engine.SleptTime);
            }
        }

        public static int frameCount
        {
            get
            {
                return Engine.FrameCount;
            }
        }
    }
}
