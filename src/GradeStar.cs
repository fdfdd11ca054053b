/// <summary>
/// A part's or material's grade, shown as stars.
/// </summary>
public enum GradeStar
{
    One = 1,
    Two,
    Three,
    Four,
    Five
}
