using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The UI root: makes and removes the panels (from their prefabs, on the front canvas), sends
/// the UI state machine its events, and gives each state the panels listed for it
/// (Resources/UI/StatePanels) before the state is entered.
/// </summary>
public class MainUIController : MonoBehaviour
{
    public enum PanelViewID
    {
        Main,
        MapMenu,
        ActMenu,
        StageMenu,
        Society,
        Option,
        AvatarSelect,
        NewPlayer,
        PartDetail,
        PartUpgrade,
        ModPartConfirmPopPanel,
        SocialGroup,
        SocialFriend,
        SocialAddFriend,
        SocialSearchFriendPop,
        SocialSearchFriendResultPop,
        CarInfo,
        Loader,
        Mails,
        // Shop
        Shop,
        ShopItems,
        RaceStatus,
        Dialog,
        // Car room
        CarSelect3DWorld,
        TypeSelect,
        ShellStickerEditor,
        ShellEditorMiniGroup,
        // Tutorial (the panels its steps name; ShortcutMenu, PartSelect, PartMod, Draw and
        // DrawConfirmPopPanel have no prefab: no state of this program shows them)
        Tutorial,
        PopPanelDimBackground,
        ShortcutMenu,
        PartSelect,
        PartMod,
        Draw,
        DrawConfirmPopPanel
    }

    /// <summary>
    /// The pages a group action puts over its state, each the panel of the same name.
    /// </summary>
    public enum PageEnum
    {
        Loader,
        CarInfo,
        SocialSearchFriendPop,
        SocialSearchFriendResultPop,
        Dialog,
        ShellEditorMiniGroup
    }

    public static MainUIController Instance { get; private set; }

    [SerializeField]
    protected PlayMakerFSM uiFsm;

    [SerializeField]
    protected Canvas frontUICanvas;

    [SerializeField]
    protected UIBackgroundController backgroundController;

    [SerializeField]
    protected Text menuTitle;

    [SerializeField]
    protected MenuPairView menuPair;

    [SerializeField]
    protected Text menuOptionTitle;

    protected readonly Dictionary<PanelViewID, UIPanelView> panels = new Dictionary<PanelViewID, UIPanelView>();

    protected readonly List<PanelViewID> panelOrder = new List<PanelViewID>();

    /// <summary>
    /// The panels each UI state shows, by state name.
    /// </summary>
    protected readonly Dictionary<string, List<PanelViewID>> statePanels = new Dictionary<string, List<PanelViewID>>();

    public PlayMakerFSM UIFsm { get { return this.uiFsm; } }
    public Canvas FrontUICanvas { get { return this.frontUICanvas; } }
    public UIBackgroundController BackgroundController { get { return this.backgroundController; } }
    public static MenuPairView MenuPair { get { return Instance.menuPair; } }

    /// <summary>
    /// Raised after panels were added: once a move to a state has entered it, else at the end of
    /// the frame.
    /// </summary>
    public Action onPanelsAdded;

    protected bool isPanelAdded;

    public bool TutorialDone
    {
        get { return GameDataManager.PlayerDataManager.TutorialDone; }
        set { GameDataManager.PlayerDataManager.TutorialDone = value; }
    }

    protected void Awake()
    {
        Instance = this;
        TextAsset table = Resources.Load<TextAsset>("UI/StatePanels");
        Dictionary<string, object> states = (table != null ? MiniJSON.Json.Deserialize(table.text) as Dictionary<string, object> : null)
            ?? new Dictionary<string, object>();
        foreach (KeyValuePair<string, object> state in states)
        {
            this.statePanels[state.Key] = ((List<object>)state.Value).ConvertAll(id => (PanelViewID)Enum.Parse(typeof(PanelViewID), (string)id));
        }
    }

    protected void Start()
    {
        this.ShowStatePanels(this.uiFsm.Fsm.StartState);
    }

    public UIPanelView AddPanelView(PanelViewID _id)
    {
        UIPanelView view = this.GetPanelView(_id);
        if (view != null)
        {
            return view;
        }
        UIPanelView prefab = Resources.Load<UIPanelView>("Panels/" + _id);
        view = Instantiate(prefab, this.frontUICanvas.transform, false);
        view.name = _id.ToString();
        this.panels[_id] = view;
        this.panelOrder.Remove(_id);
        this.panelOrder.Add(_id);
        this.isPanelAdded = true;
        return view;
    }

    /// <summary>
    /// Raises onPanelsAdded if panels were added since it was last raised.
    /// </summary>
    protected void LateUpdate()
    {
        if (this.isPanelAdded)
        {
            this.isPanelAdded = false;
            if (this.onPanelsAdded != null)
            {
                this.onPanelsAdded();
            }
        }
    }

    /// <summary>
    /// The panel if it is open, else null.
    /// </summary>
    public UIPanelView GetPanelView(PanelViewID _id)
    {
        UIPanelView view;
        if (this.panels.TryGetValue(_id, out view) && view != null)
        {
            return view;
        }
        return null;
    }

    public void DestroyPanelView(PanelViewID _id)
    {
        UIPanelView view = this.GetPanelView(_id);
        this.panels.Remove(_id);
        this.panelOrder.Remove(_id);
        if (view != null)
        {
            view.DestroyView();
        }
    }

    /// <summary>
    /// The panels listed for the state that the event leads to are made, the other listed ones
    /// removed, then the state machine gets the event.
    /// </summary>
    public void MoveToAction(string _eventName)
    {
        HutongGames.PlayMaker.FsmState state = this.uiFsm.Fsm.ActiveState;
        string target;
        if ((state != null && state.Transitions.TryGetValue(_eventName, out target)) ||
            this.uiFsm.Fsm.GlobalTransitions.TryGetValue(_eventName, out target))
        {
            this.ShowStatePanels(target);
        }
        this.uiFsm.SendEvent(_eventName);
        this.LateUpdate();
    }

    protected void ShowStatePanels(string _stateName)
    {
        List<PanelViewID> wanted;
        if (!this.statePanels.TryGetValue(_stateName, out wanted))
        {
            wanted = new List<PanelViewID>();
        }
        foreach (List<PanelViewID> listed in this.statePanels.Values)
        {
            foreach (PanelViewID panel in listed)
            {
                if (!wanted.Contains(panel))
                {
                    this.DestroyPanelView(panel);
                }
            }
        }
        foreach (PanelViewID panel in wanted)
        {
            this.AddPanelView(panel);
        }
    }

    /// <summary>
    /// Plays the leave animation of the panels to hide, removes them, then sends the event.
    /// </summary>
    public ChangePanelSubmission CreateChangePanelSubmission(string _eventName, List<PanelViewID> _viewsToHide,
        ChangePanelSubmission.ChangeActionFlag _flag, Action _onViewsHidden, Action _onChanged)
    {
        ChangePanelSubmission submission = new ChangePanelSubmission
        {
            EventName = _eventName,
            ViewsToHide = _viewsToHide,
            Flag = _flag,
            OnViewsHidden = _onViewsHidden,
            OnChanged = _onChanged
        };
        Action change = () =>
        {
            foreach (PanelViewID id in _viewsToHide)
            {
                this.DestroyPanelView(id);
            }
            if (_onViewsHidden != null)
            {
                _onViewsHidden();
            }
            this.MoveToAction(_eventName);
            if (_onChanged != null)
            {
                _onChanged();
            }
        };
        List<UIPanelView> views = _viewsToHide.ConvertAll(this.GetPanelView).FindAll(v => v != null);
        int leaving = views.Count;
        if (leaving == 0)
        {
            change();
        }
        foreach (UIPanelView view in views)
        {
            view.PlayViewLeaveAnimation(() =>
            {
                if (--leaving == 0)
                {
                    change();
                }
            });
        }
        return submission;
    }

    public void SetMenuTitle(string _title)
    {
        if (this.menuTitle != null)
        {
            this.menuTitle.text = _title;
        }
    }

    /// <summary>
    /// The title of the menu bar's option button; a localized title is a text key.
    /// </summary>
    public void SetMenuOptionTitle(string _title, bool _localized)
    {
        if (this.menuOptionTitle != null)
        {
            this.menuOptionTitle.text = _localized ? Ralmero.Localization.RalmeroDynamicLocalizer.Get(_title) : _title;
        }
    }

    /// <summary>
    /// The Back button: the open panels are asked from the one opened last (a page with no Back
    /// of its own passes it on to the panel under it); the first that handles it takes it, or the
    /// state machine gets BACK.
    /// </summary>
    public void AcceptGlobalBackButtonClick()
    {
        for (int i = this.panelOrder.Count - 1; i >= 0; i--)
        {
            UIPanelView view = this.GetPanelView(this.panelOrder[i]);
            if (view != null && view.AcceptGlobalBackButtonClick(true, null))
            {
                return;
            }
        }
        this.MoveToAction("BACK");
    }

    #region Shop
    /// <summary>
    /// The menu bar's title, a text key when _isLocalized; this menu bar has no use for the other
    /// two flags.
    /// </summary>
    public void SetMenuTitle(string _title, bool _isLocalized, bool _flag2, bool _flag3)
    {
        this.SetMenuTitle(_isLocalized ? Ralmero.Localization.RalmeroDynamicLocalizer.Get(_title) : _title);
    }

    /// <summary>
    /// Follows a deep link: its first step is the event sent to the state machine, the next one the
    /// shop category to open ("SHOP/CURRENCY").
    /// </summary>
    public void MoveTo(string _path)
    {
        string[] steps = _path.Split('/');
        this.MoveToAction(steps[0]);
        ShopPanelView shop = this.GetPanelView(PanelViewID.Shop) as ShopPanelView;
        if (steps.Length > 1 && shop != null)
        {
            shop.SelectShop(steps[1]);
        }
    }
    #endregion

    #region Pages (issue 14)
    public static PanelViewID GetPageView(PageEnum _page)
    {
        return (PanelViewID)Enum.Parse(typeof(PanelViewID), _page.ToString());
    }

    /// <summary>
    /// Removes a page's panel at once.
    /// </summary>
    public void DestoryPage(PageEnum _page)
    {
        this.DestroyPanelView(GetPageView(_page));
    }

    /// <summary>
    /// The loader covers the screen while data loads.
    /// </summary>
    public void SetLoaderVisible(bool _isVisible)
    {
        if (_isVisible)
        {
            this.AddPanelView(PanelViewID.Loader);
        }
        else
        {
            this.DestroyPanelView(PanelViewID.Loader);
        }
    }
    #endregion
}
