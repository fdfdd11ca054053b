namespace Ralmero.Shop
{
    /// <summary>
    /// The namespace of the Ralmero shop library; the built files only import it.
    /// </summary>
    public static class ShopNamespace
    {
    }
}
