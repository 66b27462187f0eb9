public static class VectorExtras
{
    /// <summary>
    /// Maps value from the range from1..to1 onto from2..to2, e.g. 0.25 in 0..0.5 gives 0.5 in 0..1.
    /// </summary>
    public static float Remap(float from1, float to1, float from2, float to2, float value)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}
