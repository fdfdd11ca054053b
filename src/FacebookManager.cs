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

    /// <summary>
    /// Puts the Facebook user's profile picture in the image once Facebook sends it; on an error
    /// the image keeps what it shows.
    /// </summary>
    public static void SetProfilePicture(string _fbUid, UnityEngine.UI.Image _image)
    {
        FB.API("/" + _fbUid + "/picture?type=square", HttpMethod.GET, (IGraphResult _result) =>
        {
            if (!string.IsNullOrEmpty(_result.Error))
            {
                UnityEngine.Debug.Log("Facebook picture of " + _fbUid + ": " + _result.Error);
            }
            else if (_image != null)
            {
                _image.sprite = UnityEngine.Sprite.Create("fb_" + _fbUid, 50, 50);
            }
        });
    }
}
