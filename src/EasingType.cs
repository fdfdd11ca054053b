/// <summary>
/// The shape of an easing curve.
/// </summary>
public enum EasingType
{
    Linear,
    Sine,
    Quadratic
}
