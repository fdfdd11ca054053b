namespace Aether
{
    /// <summary>
    /// The device's locale ("locale"), as the native side reports it, for example "en_US".
    /// </summary>
    public interface LocaleService
    {
        string getCurrentLocale();
    }
}
