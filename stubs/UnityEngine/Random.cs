// Stand-in for UnityEngine.Random (Unity 4 API), plain maths done for real.
using System;

namespace UnityEngine
{
    // One System.Random behind every member; setting seed starts it afresh, so runs can repeat.
    public sealed class Random
    {
        private static int s_Seed = Environment.TickCount;
        private static System.Random s_Generator = new System.Random(s_Seed);

        public static int seed
        {
            get { return s_Seed; }
            set
            {
                s_Seed = value;
                // Seeding restarts a System.Random, so the same seed repeats the same run here,
                // but it does not give the numbers Unity's own generator would give for that seed.
                s_Generator = new System.Random(value);
            }
        }

        // In [0, 1], both ends included.
        public static float value
        {
            get { return (float)(s_Generator.Next(0, 16777217) / 16777216.0); }
        }

        // Both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min included, max excluded; min when they are equal. With min > max the result lies in (max, min].
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                return (int)s_Generator.NextInt64(min, max);
            }
            return (int)(min - s_Generator.NextInt64(0, (long)min - max));
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Signed(), Signed(), Signed());
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Signed(), Signed(), Signed());
                    float sqr = p.sqrMagnitude;
                    if (sqr <= 1f && sqr > 1E-06f)
                    {
                        return p / Mathf.Sqrt(sqr);
                    }
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(Signed(), Signed());
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        // Uniformly spread over all rotations.
        public static Quaternion rotation
        {
            get
            {
                double u1 = s_Generator.NextDouble();
                double u2 = s_Generator.NextDouble() * 2.0 * Math.PI;
                double u3 = s_Generator.NextDouble() * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1);
                double b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }

        private static float Signed()
        {
            return (float)(s_Generator.NextDouble() * 2.0 - 1.0);
        }
    }
}
