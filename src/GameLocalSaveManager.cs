using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the game keeps on the device, in PlayerPrefs: the player's credential, the Facebook access,
/// the beta key, the options, the tutorial step, which mails were read, and the parts new to the
/// player and those the player locked.
/// </summary>
public static class GameLocalSaveManager
{
    public enum OptionKey
    {
        SKIP_DIALOG
    }

    private const string PlayerCredentialKey = "PlayerCredential";
    private const string FacebookAccessKey = "FacebookAccess";
    private const string BetaKeyKey = "BetaKey";
    private const string RsvKeyKey = "RsvKey";
    private const string OptionKeyPrefix = "Option_";
    private const string TutorialStepKey = "TutorialStep";
    private const string MailReadKey = "MailRead";

    private static void SetDictionary(string _key, Dictionary<string, object> _data)
    {
        PlayerPrefs.SetString(_key, MiniJsonTools.ToJson(_data));
        PlayerPrefs.Save();
    }

    private static Dictionary<string, object> GetDictionary(string _key)
    {
        return PlayerPrefs.HasKey(_key) ? MiniJSON.Json.Deserialize(PlayerPrefs.GetString(_key)) as Dictionary<string, object> : null;
    }

    public static void SetPlayerCredential(string _playerId, string _secret)
    {
        SetDictionary(PlayerCredentialKey, new Dictionary<string, object> { { "playerId", _playerId }, { "secret", _secret } });
    }

    /// <summary>
    /// The stored playerId and secret, or null when none is stored.
    /// </summary>
    public static Dictionary<string, object> GetPlayerCredential()
    {
        return GetDictionary(PlayerCredentialKey);
    }

    public static void SetFacebookAccess(string _userId, string _token)
    {
        SetDictionary(FacebookAccessKey, new Dictionary<string, object> { { "UserId", _userId }, { "AccessToken", _token } });
    }

    public static Dictionary<string, object> GetFacebookAccess()
    {
        return GetDictionary(FacebookAccessKey);
    }

    public static bool HasFacebookAccess()
    {
        return PlayerPrefs.HasKey(FacebookAccessKey);
    }

    public static void RemoveFacebookAccess()
    {
        PlayerPrefs.DeleteKey(FacebookAccessKey);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Forgets the account: its credential, Facebook access, tutorial step and mail flags. Options stay.
    /// </summary>
    public static void RemoveAccountRelatedData()
    {
        PlayerPrefs.DeleteKey(PlayerCredentialKey);
        PlayerPrefs.DeleteKey(FacebookAccessKey);
        PlayerPrefs.DeleteKey(TutorialStepKey);
        PlayerPrefs.DeleteKey("TutorialDone");
        PlayerPrefs.DeleteKey(MailReadKey);
        PlayerPrefs.Save();
    }

    public static void SaveBetaKey(string _betaKey, string _rsvKey)
    {
        PlayerPrefs.SetString(BetaKeyKey, _betaKey);
        PlayerPrefs.SetString(RsvKeyKey, _rsvKey);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Every option, by its key's name.
    /// </summary>
    public static Dictionary<string, object> GetOptionData()
    {
        Dictionary<string, object> options = new Dictionary<string, object>();
        foreach (OptionKey key in Enum.GetValues(typeof(OptionKey)))
        {
            options[key.ToString()] = GetOptionData(key);
        }
        return options;
    }

    public static bool GetOptionData(OptionKey _key)
    {
        return PlayerPrefs.GetInt(OptionKeyPrefix + _key, 0) == 1;
    }

    public static void SetOptionData(OptionKey _key, bool _value)
    {
        PlayerPrefs.SetInt(OptionKeyPrefix + _key, _value ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static int LoadTutorialStep()
    {
        return PlayerPrefs.GetInt(TutorialStepKey, 0);
    }

    public static void SaveTutorialStep(int _step)
    {
        PlayerPrefs.SetInt(TutorialStepKey, _step);
        PlayerPrefs.Save();
    }

    private static List<object> ReadMails()
    {
        return MiniJSON.Json.Deserialize(PlayerPrefs.GetString(MailReadKey, "[]")) as List<object> ?? new List<object>();
    }

    public static bool IsMailRead(string _mailId)
    {
        return ReadMails().Contains(_mailId);
    }

    public static void SetMailRead(string _mailId)
    {
        List<object> read = ReadMails();
        if (!read.Contains(_mailId))
        {
            read.Add(_mailId);
            PlayerPrefs.SetString(MailReadKey, MiniJSON.Json.Serialize(read));
            PlayerPrefs.Save();
        }
    }

    #region Parts
    private const string NewPartsKey = "NEW_PARTS";
    private const string LockedPartsKey = "LOCKED_PARTS";

    /// <summary>
    /// The part item ids kept under the key, a comma-separated list.
    /// </summary>
    private static List<string> LoadIds(string _key)
    {
        string ids = PlayerPrefs.GetString(_key, string.Empty);
        return ids.Length == 0 ? new List<string>() : new List<string>(ids.Split(','));
    }

    public static bool IsNewPart(string _itemId)
    {
        return LoadIds(NewPartsKey).Contains(_itemId);
    }

    /// <summary>
    /// The parts new to the player, the newest last.
    /// </summary>
    public static List<string> LastNewParts
    {
        get { return LoadIds(NewPartsKey); }
    }

    public static void RemoveNewParts(string _itemId)
    {
        List<string> ids = LoadIds(NewPartsKey);
        ids.Remove(_itemId);
        PlayerPrefs.SetString(NewPartsKey, string.Join(",", ids));
    }

    /// <summary>
    /// Writes the new parts to the device.
    /// </summary>
    public static void SaveLastNewParts()
    {
        PlayerPrefs.Save();
    }

    public static bool IsPartLocked(string _itemId)
    {
        return LoadIds(LockedPartsKey).Contains(_itemId);
    }
    #endregion
}
