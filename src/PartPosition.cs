/// <summary>
/// Where a chassis holds its motor: front, centre (a double-shaft motor) or rear.
/// </summary>
public enum PartPosition
{
    F,
    C,
    R
}
