using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;

/// <summary>
/// Base of the PlayMaker actions of a group of UI states (the tabs of one screen): the group's
/// events (groupInternalEvents) lead to its states. Entering from outside the group runs
/// groupFirstPageEntering before firstPageEntering; leaving runs atBeginLeave, then groupLeaving
/// unless the state is left through changeAction for a state of the group. Pages
/// (MainUIController.PageEnum) are panels put over the state; those still open close when it is
/// left.
/// </summary>
public abstract class WDGroupedAction : FsmStateAction
{
    public FsmEvent[] groupInternalEvents;

    /// <summary>
    /// The event changeAction sent, for every action of the state being left.
    /// </summary>
    private static string leavingEvent;

    protected readonly List<MainUIController.PageEnum> pages = new List<MainUIController.PageEnum>();

    /// <summary>
    /// The menu bar's option button.
    /// </summary>
    public virtual void OnClickMenuOption()
    {
    }

    public override void OnEnter()
    {
        leavingEvent = null;
        if (this.Fsm.PreviousActiveState == null || !this.IsGroupState(this.Fsm.PreviousActiveState.Name))
        {
            this.groupFirstPageEntering();
        }
        this.firstPageEntering();
    }

    public override void OnExit()
    {
        this.atBeginLeave(leavingEvent ?? string.Empty);
        string target;
        if (leavingEvent == null || !this.TryGetTarget(leavingEvent, out target) || !this.IsGroupState(target))
        {
            this.groupLeaving();
        }
        foreach (MainUIController.PageEnum page in this.pages)
        {
            MainUIController.Instance.DestroyPanelView(MainUIController.GetPageView(page));
        }
        this.pages.Clear();
    }

    protected virtual void firstPageEntering()
    {
    }

    protected virtual void atBeginLeave(string _executingEvent)
    {
    }

    protected virtual void groupFirstPageEntering()
    {
    }

    protected virtual void groupLeaving()
    {
    }

    /// <summary>
    /// Moves to the group's state of this index (its tab).
    /// </summary>
    protected void changeGroupAction(int _idx, ChangePanelSubmission.ChangeActionFlag _flag = ChangePanelSubmission.ChangeActionFlag.Default)
    {
        this.changeAction(this.groupInternalEvents[_idx].Name, null, _flag);
    }

    protected void changeAction(FsmEvent _fsmEvent, Action _onChanged, ChangePanelSubmission.ChangeActionFlag _flag)
    {
        this.changeAction(_fsmEvent.Name, _onChanged, _flag);
    }

    protected void changeAction(string _fsmEvent, Action _onChanged, ChangePanelSubmission.ChangeActionFlag _flag)
    {
        leavingEvent = _fsmEvent;
        ApplyFlag(_flag);
        MainUIController.Instance.MoveToAction(_fsmEvent);
        if (_onChanged != null)
        {
            _onChanged();
        }
    }

    /// <summary>
    /// Puts the page's panel over the state: onPanelSet runs once it is made, onShown once its
    /// enter animation has played.
    /// </summary>
    protected void addPage(MainUIController.PageEnum _page, Action _onPanelSet = null, Action _onShown = null, ChangePanelSubmission.ChangeActionFlag _flag = ChangePanelSubmission.ChangeActionFlag.Default)
    {
        ApplyFlag(_flag);
        UIPanelView view = MainUIController.Instance.AddPanelView(MainUIController.GetPageView(_page));
        if (!this.pages.Contains(_page))
        {
            this.pages.Add(_page);
        }
        if (_onPanelSet != null)
        {
            _onPanelSet();
        }
        view.PlayViewEnterAnimation(_onShown);
    }

    /// <summary>
    /// Takes the page's panel away after its leave animation, then runs the callback (at once when
    /// the page is not open).
    /// </summary>
    protected void removePage(MainUIController.PageEnum _page, Action _onRemoved = null, ChangePanelSubmission.ChangeActionFlag _flag = ChangePanelSubmission.ChangeActionFlag.Default)
    {
        ApplyFlag(_flag);
        this.pages.Remove(_page);
        MainUIController.PanelViewID id = MainUIController.GetPageView(_page);
        UIPanelView view = MainUIController.Instance.GetPanelView(id);
        Action removed = () =>
        {
            MainUIController.Instance.DestroyPanelView(id);
            if (_onRemoved != null)
            {
                _onRemoved();
            }
        };
        if (view == null)
        {
            removed();
        }
        else
        {
            view.PlayViewLeaveAnimation(removed);
        }
    }

    /// <summary>
    /// HideMenuPair hides the menu bar; the menu title is not changed by the group's pages.
    /// </summary>
    private static void ApplyFlag(ChangePanelSubmission.ChangeActionFlag _flag)
    {
        if (_flag == ChangePanelSubmission.ChangeActionFlag.HideMenuPair)
        {
            MainUIController.MenuPair.gameObject.SetActive(false);
        }
    }

    private bool TryGetTarget(string _event, out string _target)
    {
        return this.State.Transitions.TryGetValue(_event, out _target) || this.Fsm.GlobalTransitions.TryGetValue(_event, out _target);
    }

    private bool IsGroupState(string _stateName)
    {
        foreach (FsmEvent groupEvent in this.groupInternalEvents)
        {
            string target;
            if (this.TryGetTarget(groupEvent.Name, out target) && target == _stateName)
            {
                return true;
            }
        }
        return false;
    }
}
