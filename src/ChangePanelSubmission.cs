using System;
using System.Collections.Generic;

/// <summary>
/// A requested change of screen: the panels to take away (after their leave animation), then
/// the event sent to the UI state machine.
/// </summary>
public class ChangePanelSubmission
{
    public enum ChangeActionFlag
    {
        Default,
        IgnoreTitle,
        HideMenuPair
    }

    public string EventName;
    public List<MainUIController.PanelViewID> ViewsToHide;
    public ChangeActionFlag Flag;
    public Action OnViewsHidden;
    public Action OnChanged;
}
