using System.Collections.Generic;

using HutongGames.PlayMaker;

/// <summary>
/// Base of the race group's actions: the selected stage (a state machine variable) and its data,
/// read as the state is entered.
/// </summary>
public abstract class RaceGroupAction : WDGroupedAction
{
    [UIHint(UIHint.Variable)]
    public FsmString stageIDSelected;

    protected Dictionary<string, object> raceData;

    public override void OnEnter()
    {
        this.raceData = GameDataManager.StageDataManager.GetStageData(this.stageIDSelected.Value);
        base.OnEnter();
    }
}
