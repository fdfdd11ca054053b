/// <summary>
/// How the inventory lists parts: grouped by type, or all together by exp.
/// </summary>
public enum OtherFilterEnum
{
    type,
    all
}
