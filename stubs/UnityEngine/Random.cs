// Stand-in for UnityEngine's Random (the engine is not rebuilt here): one seeded generator, so runs
// repeat exactly; InitState reseeds it.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);
        public static void InitState(int seed) { rng = new System.Random(seed); }
        // [0, 1] inclusive, as Unity's.
        public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }
        public static float Range(float min, float max) { return min + (max - min) * value; }
        // max is excluded; an empty range gives min.
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }
}
