using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The story's acts (Resources/Data/Stages: act id to its NAME, a text key, and its STAGES, the
/// stage ids in order),
/// each stage's data (Data/StageInfo: its dialogs before and after the race, its opponents) and the dialogs
/// (Data/Dialogs: each a list of acts, a speaker and a line, both text keys).
/// </summary>
public class StageDataManager
{
    private readonly Dictionary<string, object> stageInfo;
    private readonly Dictionary<string, object> dialogs;

    public StageDataManager(string _stageInfoJson, string _dialogsJson)
    {
        stageInfo = (Dictionary<string, object>)MiniJSON.Json.Deserialize(_stageInfoJson);
        dialogs = (Dictionary<string, object>)MiniJSON.Json.Deserialize(_dialogsJson);
    }

    /// <summary>
    /// The stage's data, empty for an unknown stage.
    /// </summary>
    public Dictionary<string, object> GetStageData(string _stageId)
    {
        object data;
        return _stageId != null && stageInfo.TryGetValue(_stageId, out data) ? (Dictionary<string, object>)data : new Dictionary<string, object>();
    }

    public bool HasDialog(string _dialogId)
    {
        return dialogs.ContainsKey(_dialogId);
    }

    public List<object> GetDialogActList(string _dialogId)
    {
        return (List<object>)dialogs[_dialogId];
    }

    private static Dictionary<string, object> acts;

    /// <summary>
    /// The act table, in the story's order.
    /// </summary>
    public static Dictionary<string, object> Acts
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
            if (GetActStages(act.Key).Contains(_stageId))
            {
                return act.Key;
            }
        }
        return null;
    }

    public static List<object> GetActStages(string _actId)
    {
        return (List<object>)((Dictionary<string, object>)Acts[_actId])["STAGES"];
    }
}
