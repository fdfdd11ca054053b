using System;

namespace Aether
{
    /// <summary>
    /// Sign-in with the Aether backend ("auth"): results arrive later as events, raised from the
    /// native callbacks.
    /// </summary>
    public interface AuthService
    {
        event EventHandler<AuthEventArgs> OnAuthenticated;
        event EventHandler<AuthEventArgs> OnAuthenticationRenewed;
        event EventHandler<NetErrorEventArgs> OnAuthenticationFailed;
        event EventHandler OnLinkIdentity;
        event EventHandler<NetErrorEventArgs> OnLinkIdentityFailed;

        void SetEndpoint(string endpoint);
        void Authenticate(string apiKey, string secret, string[] services, AetherIdentity ident);
        void LinkIdentity(AetherIdentity altId);
    }
}
