using System;
using UnityEngine;

/// <summary>
/// Loads the game's art by id (avatar and item icons under Resources/Icons).
/// </summary>
public static class ResourcesManager
{
    public static Sprite GetIcon(string _id)
    {
        return Resources.Load<Sprite>("Icons/" + _id);
    }

    public static void GetIcon(string _id, Action<Sprite> _callback)
    {
        _callback(GetIcon(_id));
    }
}
