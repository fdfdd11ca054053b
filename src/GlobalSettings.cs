/// <summary>
/// The game's published links.
/// </summary>
public static class GlobalSettings
{
    public const string tosLink = "https://www.example.com/terms";
    public const string privacyLink = "https://www.example.com/privacy";
}
