using UnityEngine;

/// <summary>
/// Easing curves between two points, value running from 0 at start to 1 at end.
/// </summary>
public static class Mathfx
{
    /// <summary>
    /// Eases in and out.
    /// </summary>
    public static Vector3 Hermite(Vector3 start, Vector3 end, float value)
    {
        value = Mathf.Clamp01(value);
        return Vector3.LerpUnclamped(start, end, value * value * (3f - 2f * value));
    }

    /// <summary>
    /// Eases out.
    /// </summary>
    public static Vector3 Sinerp(Vector3 start, Vector3 end, float value)
    {
        return Vector3.LerpUnclamped(start, end, Mathf.Sin(Mathf.Clamp01(value) * Mathf.PI * 0.5f));
    }

    /// <summary>
    /// Eases in.
    /// </summary>
    public static Vector3 Coserp(Vector3 start, Vector3 end, float value)
    {
        return Vector3.LerpUnclamped(start, end, 1f - Mathf.Cos(Mathf.Clamp01(value) * Mathf.PI * 0.5f));
    }

    /// <summary>
    /// Overshoots the end and bounces back to it.
    /// </summary>
    public static Vector3 Berp(Vector3 start, Vector3 end, float value)
    {
        value = Mathf.Clamp01(value);
        value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
        return Vector3.LerpUnclamped(start, end, value);
    }
}
