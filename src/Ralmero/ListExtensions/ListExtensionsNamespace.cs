namespace Ralmero.ListExtensions
{
    /// <summary>
    /// The namespace of the Ralmero list extensions; the built files only import it.
    /// </summary>
    public static class ListExtensionsNamespace
    {
    }
}
