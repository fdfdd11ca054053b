using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The story's acts and their stages (Resources/Data/Stages: act id to its stage ids, in order).
/// </summary>
public class StageDataManager
{
    private static Dictionary<string, object> acts;

    private static Dictionary<string, object> Acts
    {
        get
        {
            if (acts == null)
            {
                acts = (Dictionary<string, object>)MiniJSON.Json.Deserialize(Resources.Load<TextAsset>("Data/Stages").text);
            }
            return acts;
        }
    }

    /// <summary>
    /// The act that holds the stage, or null.
    /// </summary>
    public static string GetActByStageId(string _stageId)
    {
        foreach (KeyValuePair<string, object> act in Acts)
        {
            if (((List<object>)act.Value).Contains(_stageId))
            {
                return act.Key;
            }
        }
        return null;
    }
}
