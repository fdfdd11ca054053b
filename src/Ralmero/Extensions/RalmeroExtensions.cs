namespace Ralmero.Extensions
{
    /// <summary>
    /// The namespace of the game's extension methods; the built files only import it.
    /// </summary>
    public static class RalmeroExtensions
    {
    }
}
