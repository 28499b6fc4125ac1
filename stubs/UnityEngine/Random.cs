// Stand-in for UnityEngine.Random (Unity engine): on a seedable System.Random (InitState).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random _random = new System.Random(0);
        private static int _seed;

        public static int seed
        {
            get => _seed;
            set => InitState(value);
        }

        public static void InitState(int newSeed)
        {
            _seed = newSeed;
            _random = new System.Random(newSeed);
        }

        public static float value => (float)_random.NextDouble();

        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);

        public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);

        public static float RandomRange(float min, float max) => Range(min, max);
        public static int RandomRange(int min, int max) => Range(min, max);

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * Mathf.Pow(value, 1f / 3f);

        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));

        public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
    }
}
