using UnityEngine;

/// <summary>
/// Helpers for animation curves.
/// </summary>
public static class AnimationCurveUtility
{
    /// <summary>
    /// Sets each key's tangents to the slopes of its segments, so the curve runs straight between keys.
    /// </summary>
    public static void SetCurveLinear(AnimationCurve _curve)
    {
        Keyframe[] keys = _curve.keys;
        for (int i = 0; i < keys.Length; i++)
        {
            if (i > 0)
            {
                keys[i].inTangent = (keys[i].value - keys[i - 1].value) / (keys[i].time - keys[i - 1].time);
            }
            if (i < keys.Length - 1)
            {
                keys[i].outTangent = (keys[i + 1].value - keys[i].value) / (keys[i + 1].time - keys[i].time);
            }
        }
        _curve.keys = keys;
    }
}
