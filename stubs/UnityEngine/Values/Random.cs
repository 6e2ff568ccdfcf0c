// Stand-in for UnityEngine.Random: shared random numbers backed by System.Random; InitState makes runs repeatable.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // 0..1 inclusive.
        public static float value => (float)(rng.Next(0, 0x1000001) / (double)0x1000000);

        // min..max inclusive.
        public static float Range(float min, float max) => min + (max - min) * value;

        // min..max-1; min when max <= min.
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;

        // Uniform point inside the unit circle.
        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = rng.NextDouble() * 2.0 * Math.PI, r = Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
            }
        }
    }
}
