using System;
using System.Collections.Generic;

/// <summary>
/// The signed-in player's data, as the game server sends it.
/// </summary>
public class PlayerDataManager
{
    public string FriendCode { get; private set; }

    public void SetFriendCode(string _friendCode)
    {
        FriendCode = _friendCode;
    }
}
