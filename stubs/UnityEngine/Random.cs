// Stand-in for UnityEngine.Random (Unity engine): on a seedable System.Random (InitState).
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Starts from seed 0, so values repeat from run to run unless InitState is called, unlike
        /// Unity, which seeds itself differently at each startup.
        /// </summary>
        private static System.Random _random = new System.Random(0);
        private static int _seed;

        public static void InitState(int newSeed)
        {
            _seed = newSeed;
            _random = new System.Random(newSeed);
        }

        public static float value => (float)_random.NextDouble();

        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);

        public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);

        public static int RandomRange(int min, int max) => Range(min, max);

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
            }
        }
    }
}
