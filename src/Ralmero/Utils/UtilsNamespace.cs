namespace Ralmero.Utils
{
    /// <summary>
    /// The namespace of the Ralmero utils library; the built files only import it.
    /// </summary>
    public static class UtilsNamespace
    {
    }
}
