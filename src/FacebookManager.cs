using System;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Facebook sign-in. Login answers "SUCCESSFUL" with the user id and access token, "ERROR", or
/// "CANCELLED".
/// </summary>
public static class FacebookManager
{
    /// <summary>
    /// Set when a Facebook login found no game account: the next sign-up links this Facebook account.
    /// </summary>
    public static bool IsAutoLinkNewAccount { get; private set; }

    public static void Login(Action<string, string, string> _callback)
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, (ILoginResult _result) =>
        {
            if (!string.IsNullOrEmpty(_result.Error))
            {
                _callback("ERROR", string.Empty, string.Empty);
            }
            else if (_result.Cancelled || _result.AccessToken == null)
            {
                _callback("CANCELLED", string.Empty, string.Empty);
            }
            else
            {
                _callback("SUCCESSFUL", _result.AccessToken.UserId, _result.AccessToken.TokenString);
            }
        });
    }

    public static void Logout()
    {
        FB.LogOut();
    }

    public static void SetupNewAccountFBAutoLink()
    {
        IsAutoLinkNewAccount = true;
    }

    public static bool GetFBSessionDetail(out string _userId, out string _token)
    {
        AccessToken token = AccessToken.CurrentAccessToken;
        _userId = token != null ? token.UserId : string.Empty;
        _token = token != null ? token.TokenString : string.Empty;
        return FB.IsLoggedIn;
    }
}
