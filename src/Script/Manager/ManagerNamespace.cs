namespace Script.Manager
{
    /// <summary>
    /// The namespace of the game's managers; the built files only import it.
    /// </summary>
    public static class ManagerNamespace
    {
    }
}
