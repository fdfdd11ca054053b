namespace Ralmero.Sound
{
    /// <summary>
    /// The namespace of the Ralmero sound library; the built files only import it.
    /// </summary>
    public static class SoundNamespace
    {
    }
}
