using System;
using System.Collections.Generic;
using Ralmero.Localization;

/// <summary>
/// A story dialog: each act's speaker and line (valueAry 0 and 1) in turn; the panel button goes
/// to the next act, and after the last one PlayDialog's callback runs.
/// </summary>
public class DialogPanel : UIPanelView
{
    protected List<object> acts = new List<object>();

    protected int actIndex;

    private Action onDialogEnd;

    public void SetDialog(List<object> _acts)
    {
        this.acts = _acts;
        this.ShowAct(0);
    }

    public void PlayDialog(Action _onEnd)
    {
        this.onDialogEnd = _onEnd;
        this.OnClickPanelButton = (int _idx) =>
        {
            if (this.actIndex + 1 < this.acts.Count)
            {
                this.ShowAct(this.actIndex + 1);
            }
            else if (this.onDialogEnd != null)
            {
                Action onEnd = this.onDialogEnd;
                this.onDialogEnd = null;
                onEnd();
            }
        };
    }

    protected void ShowAct(int _idx)
    {
        this.actIndex = _idx;
        Dictionary<string, object> act = (Dictionary<string, object>)this.acts[_idx];
        this.valueAry[0].text = RalmeroDynamicLocalizer.Get((string)act["speaker"]);
        this.valueAry[1].text = RalmeroDynamicLocalizer.Get((string)act["text"]);
    }
}
