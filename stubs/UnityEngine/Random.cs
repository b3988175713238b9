// Stand-in for the Unity engine (UnityEngine): the Random class, backed by a seedable System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>Reseeds the generator so that the following draws repeat.</summary>
        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>Integer in [min, max); returns min when max &lt;= min.</summary>
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        /// <summary>Float in [min, max], both ends inclusive.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>Float in [0, 1], both ends inclusive.</summary>
        public static float value => (float)(rng.Next(0, 16777217) / 16777216.0);
    }
}
