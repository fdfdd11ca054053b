using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a race: SetupData gives it the mode, the racers (the player first; each with its "car")
/// and the stage before the race scene starts.
/// </summary>
public class RaceManager : MonoBehaviour
{
    public static RaceManager Instance { get; private set; }

    public RaceMode Mode { get; private set; }
    public List<RaceCarData> Cars { get; private set; }
    public List<Dictionary<string, object>> Players { get; private set; }
    public Dictionary<string, object> StageData { get; private set; }

    protected void Awake()
    {
        Instance = this;
    }

    public void SetupData(RaceMode _mode, List<Dictionary<string, object>> _players, Dictionary<string, object> _stageData, bool _isTutorial, int _level)
    {
        this.Mode = _mode;
        this.Players = _players;
        this.Cars = _players.ConvertAll(p => GameDataManager.PartsDataManager.GetRaceCarData((Dictionary<string, object>)p["car"]));
        this.StageData = _stageData;
    }
}
