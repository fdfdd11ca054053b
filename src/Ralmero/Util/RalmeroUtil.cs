namespace Ralmero.Util
{
    /// <summary>
    /// The namespace of the game's utilities; the built files only import it.
    /// </summary>
    public static class RalmeroUtil
    {
    }
}
