namespace XUtils
{
    public static class Tools
    {
        // True when both values have the same sign, zero counting as positive.
        public static bool FloatFlagEqual(float a, float b)
        {
            return (a >= 0) == (b >= 0);
        }
    }
}
