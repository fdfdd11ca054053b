/// <summary>
/// The height a roller runs at.
/// </summary>
public enum RollerHeight
{
    LOW,
    MIDDLE,
    HIGH
}
