namespace Ralmero.Network.Request
{
    /// <summary>
    /// The namespace of the Ralmero network requests; the built files only import it.
    /// </summary>
    public static class RequestNamespace
    {
    }
}
