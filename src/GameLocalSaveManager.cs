using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the game keeps on the device, in PlayerPrefs: the parts new to the player and the parts
/// the player locked (each a comma-separated list of part item ids).
/// </summary>
public static class GameLocalSaveManager
{
    private const string NEW_PARTS_KEY = "NEW_PARTS";
    private const string LOCKED_PARTS_KEY = "LOCKED_PARTS";

    private static List<string> LoadIds(string _key)
    {
        string ids = PlayerPrefs.GetString(_key, string.Empty);
        return ids.Length == 0 ? new List<string>() : new List<string>(ids.Split(','));
    }

    public static bool IsNewPart(string _itemId)
    {
        return LoadIds(NEW_PARTS_KEY).Contains(_itemId);
    }

    public static void RemoveNewParts(string _itemId)
    {
        List<string> ids = LoadIds(NEW_PARTS_KEY);
        ids.Remove(_itemId);
        PlayerPrefs.SetString(NEW_PARTS_KEY, string.Join(",", ids));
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
        return LoadIds(LOCKED_PARTS_KEY).Contains(_itemId);
    }
}
