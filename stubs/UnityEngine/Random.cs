// Stand-in of the Unity engine (UnityEngine.Random): written for this project's headless build, not the engine itself.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rnd = new System.Random();

        // int overload: max exclusive (min returned when max <= min).
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return s_Rnd.Next(min, max);
        }

        // float overload: both ends inclusive.
        public static float Range(float min, float max)
        {
            return min + value * (max - min);
        }

        // 0 to 1, both inclusive.
        public static float value { get { return (float)(s_Rnd.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)); } }
    }
}
