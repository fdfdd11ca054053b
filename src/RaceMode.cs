/// <summary>
/// The kinds of race; TEST_TA is a time attack against a friend's ghost car.
/// </summary>
public enum RaceMode
{
    TEST_TA
}
