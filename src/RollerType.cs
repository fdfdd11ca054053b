/// <summary>
/// A roller's type, as the parts table numbers it: below 3 runs low, 3 in the middle, above 3 high.
/// </summary>
public enum RollerType
{
    LOW1 = 1,
    LOW2 = 2,
    MIDDLE = 3,
    HIGH1 = 4,
    HIGH2 = 5
}
