namespace Ralmero.Farm
{
    /// <summary>
    /// The namespace of the Ralmero farm library; the built files only import it.
    /// </summary>
    public static class FarmNamespace
    {
    }
}
