namespace Aether
{
    /// <summary>
    /// The kind of an AetherIdentity; ToJson tags them "uid", "custom", "pw" and "fb".
    /// </summary>
    public enum IdentityType
    {
        MASTER,
        CUSTOM,
        USERPW,
        FACEBOOK
    }
}
