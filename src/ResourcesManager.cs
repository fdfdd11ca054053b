using UnityEngine;

/// <summary>
/// The game's art by id: icons under Resources/Icons.
/// </summary>
public static class ResourcesManager
{
    public static Sprite GetIcon(string _id)
    {
        return Resources.Load<Sprite>("Icons/" + _id);
    }
}
