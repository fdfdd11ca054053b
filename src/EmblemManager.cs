using UnityEngine;

/// <summary>
/// The team emblem art: letters, frames, patterns and cores, by name.
/// </summary>
public static class EmblemManager
{
    public static Sprite GetSprite(string _name)
    {
        return Resources.Load<Sprite>("Emblem/" + _name);
    }
}
