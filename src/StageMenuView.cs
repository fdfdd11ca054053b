using System.Collections.Generic;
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
    /// A button for each stage, its text the stage id (a text key); the other buttons are hidden.
    /// </summary>
    public void SetStages(List<object> _stageIds)
    {
        for (int i = 0; i < this.buttonList.Count; i++)
        {
            this.buttonList[i].gameObject.SetActive(i < _stageIds.Count);
            if (i < _stageIds.Count)
            {
                this.buttonList[i].GetComponent<Text>().text = (string)_stageIds[i];
            }
        }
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
