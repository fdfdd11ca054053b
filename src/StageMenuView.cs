using UnityEngine.UI;

/// <summary>
/// The stage list of an act, opened from the act menu: its stages are the panel buttons.
/// </summary>
public class StageMenuView : UIPanelView
{
    protected int focusedStageIdx;

    public Button GetFocusStageButton()
    {
        return this.buttonList[this.focusedStageIdx];
    }

    /// <summary>
    /// Chooses the stage as a click on its button does.
    /// </summary>
    public void ForceStageSelect(int _idx)
    {
        this.focusedStageIdx = _idx;
        if (this.OnClickPanelButton != null)
        {
            this.OnClickPanelButton(_idx);
        }
    }
}
