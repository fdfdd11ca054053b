using System;
using System.Collections.Generic;

/// <summary>
/// The player's friends as the game server keeps them, each list by friend code: friends
/// (friendId, addTime, giftTime, profile), sent and received requests (friendId, profile) and
/// recommended players (their profile). Every friend call answers with all the lists; a refused
/// call shows the server's error after calling back.
/// </summary>
public class SocialManager
{
    public Dictionary<string, object> FriendList { get; private set; } = new Dictionary<string, object>();
    public Dictionary<string, object> SentRequestsList { get; private set; } = new Dictionary<string, object>();
    public Dictionary<string, object> ReceivedRequestsList { get; private set; } = new Dictionary<string, object>();
    public Dictionary<string, object> RecommendList { get; private set; } = new Dictionary<string, object>();

    public bool HasFriendData(string _code)
    {
        return FriendList.ContainsKey(_code);
    }

    public Dictionary<string, object> GetFriendData(string _code)
    {
        return (Dictionary<string, object>)FriendList[_code];
    }

    public bool IsRequestSent(string _code)
    {
        return SentRequestsList.ContainsKey(_code);
    }

    public Dictionary<string, object> GetSentRequest(string _code)
    {
        return (Dictionary<string, object>)SentRequestsList[_code];
    }

    public void UpdateFirendList(Action<bool> _callback)
    {
        ServerCommManager.GetFriendList(Answer(_callback, false));
    }

    public void AddFriend(string _code, Action<bool> _callback)
    {
        ServerCommManager.AddFriend(_code, Answer(_callback, false));
    }

    public void AcceptFriendRequest(string _code, Action<bool> _callback)
    {
        ServerCommManager.AcceptFriendRequest(_code, Answer(_callback, false));
    }

    /// <summary>
    /// Rejects a request to the player, or withdraws one the player sent.
    /// </summary>
    public void RejectFriendRequest(string _code, Action<bool> _callback)
    {
        ServerCommManager.RejectFriendRequest(_code, Answer(_callback, false));
    }

    public void RemoveFriend(string _code, string _friendId, Action<bool> _callback)
    {
        ServerCommManager.RemoveFriend(_code, _friendId, Answer(_callback, false));
    }

    /// <summary>
    /// The friend gets gift points (once a day a friend); _isSilent keeps a refusal from showing
    /// its error, as when gifting to all friends in turn.
    /// </summary>
    public void SendGiftPoints(string _code, string _friendId, Action<bool> _callback, bool _isSilent)
    {
        ServerCommManager.SendGiftPoints(_code, _friendId, Answer(_callback, _isSilent));
    }

    /// <summary>
    /// The player with this friend code (name, exp, avatarId, lastLogin, car, otherIds).
    /// </summary>
    public void SearchFriend(string _code, Action<bool, Dictionary<string, object>> _callback)
    {
        ServerCommManager.SearchFriend(_code, (bool _success, Dictionary<string, object> _reply) =>
        {
            _callback(_success, _success ? (Dictionary<string, object>)_reply["data"] : null);
            if (!_success)
            {
                PopupController.AddErrorPopup(_reply);
            }
        });
    }

    private Action<bool, Dictionary<string, object>> Answer(Action<bool> _callback, bool _isSilent)
    {
        return (bool _success, Dictionary<string, object> _reply) =>
        {
            if (_success)
            {
                var data = (Dictionary<string, object>)_reply["data"];
                FriendList = (Dictionary<string, object>)data["friends"];
                SentRequestsList = (Dictionary<string, object>)data["sent"];
                ReceivedRequestsList = (Dictionary<string, object>)data["received"];
                RecommendList = (Dictionary<string, object>)data["recommended"];
            }
            _callback(_success);
            if (!_success && !_isSilent)
            {
                PopupController.AddErrorPopup(_reply);
            }
        };
    }
}
