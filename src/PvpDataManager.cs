using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player-versus-player seasons (Resources/Data/Pvp: "stages", each with its "start" date, in
/// order); the current stage is the last one started.
/// </summary>
public class PvpDataManager
{
    private List<object> stages;

    public Dictionary<string, object> GetCurrentPvpStageData()
    {
        if (this.stages == null)
        {
            var table = (Dictionary<string, object>)MiniJSON.Json.Deserialize(Resources.Load<TextAsset>("Data/Pvp").text);
            this.stages = (List<object>)table["stages"];
        }
        Dictionary<string, object> current = null;
        foreach (Dictionary<string, object> stage in this.stages)
        {
            if (DateTime.Parse((string)stage["start"]) <= DateTime.UtcNow)
            {
                current = stage;
            }
        }
        return current;
    }
}
