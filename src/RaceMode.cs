/// <summary>
/// The kinds of race; TEST_TA is a time attack against a friend's ghost car, STORY a story stage's
/// race against its opponents.
/// </summary>
public enum RaceMode
{
    TEST_TA,
    STORY
}
