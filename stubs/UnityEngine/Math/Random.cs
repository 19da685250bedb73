// Stand-in for the Unity engine: UnityEngine.Random, the engine's random numbers.
// The generator starts from a fixed seed so that runs repeat; InitState reseeds it.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Generator = new System.Random(0);

        public static void InitState(int seed)
        {
            s_Generator = new System.Random(seed);
        }

        // A float in [0, 1].
        public static float value
        {
            get { return (float)(s_Generator.Next(0x1000001) / (double)0x1000000); }
        }

        // An int in [min, max); min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return (int)(min + (long)(s_Generator.NextDouble() * ((long)max - min)));
        }

        // A float in [min, max], both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
