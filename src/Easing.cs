using System;

/// <summary>
/// Easing of a normalised time t in [0,1]: EaseIn starts slow, EaseOut starts fast.
/// </summary>
public static class Easing
{
    public static float EaseIn(float _t, EasingType _type)
    {
        switch (_type)
        {
            case EasingType.Sine:
                return 1f - (float)Math.Cos(_t * Math.PI / 2);
            case EasingType.Quadratic:
                return _t * _t;
        }
        return _t;
    }

    public static float EaseOut(float _t, EasingType _type)
    {
        return 1f - EaseIn(1f - _t, _type);
    }
}
