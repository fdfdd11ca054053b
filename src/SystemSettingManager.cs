using System;
using System.Collections.Generic;

/// <summary>
/// The game's features that open as the player levels up (Resources/Data/FunctionUnlock: the level
/// each feature opens at; a feature not listed is open).
/// </summary>
public class SystemSettingManager
{
    private readonly Dictionary<string, object> unlockLevels;

    public SystemSettingManager(string _unlockTable)
    {
        this.unlockLevels = (Dictionary<string, object>)MiniJSON.Json.Deserialize(_unlockTable);
    }

    public bool CheckFunctionUnlock(string _function)
    {
        object level;
        return !this.unlockLevels.TryGetValue(_function, out level) || GameDataManager.PlayerDataManager.PlayerLevel >= Convert.ToInt32(level);
    }
}
