// Stands in for UnityEngine.Mathf: float maths in degrees/radians as the game uses it.
namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)System.Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float f)
        {
            return System.Math.Abs(f);
        }

        public static int Abs(int value)
        {
            return System.Math.Abs(value);
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Lerp(float from, float to, float t)
        {
            return from + (to - from) * Clamp01(t);
        }

        /// <summary>
        /// A call with no values throws IndexOutOfRangeException here, while Unity returns 0.
        /// </summary>
        public static float Min(params float[] values)
        {
            float m = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] < m)
                {
                    m = values[i];
                }
            }
            return m;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static float Sin(float f)
        {
            return System.MathF.Sin(f);
        }

        public static float Cos(float f)
        {
            return System.MathF.Cos(f);
        }

        public static float Asin(float f)
        {
            return System.MathF.Asin(f);
        }

        public static float Acos(float f)
        {
            return System.MathF.Acos(f);
        }

        public static float Atan2(float y, float x)
        {
            return System.MathF.Atan2(y, x);
        }

        public static float Sqrt(float f)
        {
            return System.MathF.Sqrt(f);
        }

        public static float Pow(float f, float p)
        {
            return System.MathF.Pow(f, p);
        }
    }
}
