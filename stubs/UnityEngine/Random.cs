// Stands in for UnityEngine.Random: a seeded generator, so every run draws the same numbers.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random(0);

        public static int seed
        {
            set { generator = new System.Random(value); }
        }

        // min inclusive, max exclusive.
        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }
    }
}
