/// <summary>
/// A wheel, stay or roller size.
/// </summary>
public enum SizeType
{
    S,
    M,
    L
}
