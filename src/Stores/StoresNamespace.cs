namespace Stores
{
    /// <summary>
    /// The namespace of the game's store code; the built files only import it.
    /// </summary>
    public static class StoresNamespace
    {
    }
}
