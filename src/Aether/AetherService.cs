namespace Aether
{
    /// <summary>
    /// A service plugin the SDK loads by reflection: it receives the native callbacks addressed to
    /// its id ("svc://method#a|b" arrives as method and the '|'-split arguments).
    /// </summary>
    public interface AetherService
    {
        void messageDispatch(string method, string[] args);
    }
}
