using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;

/// <summary>
/// Base of the car room's edit actions (the part type select and the part pages): the group page
/// API of WDGroupedAction, and the edit session the group's states share: the car being edited
/// (ModifiedCarDetail, set by the screen that opens the edit), the part type being edited and its
/// part. Entering the group sets the room car up as the edited car; group pages stay over the
/// group's states until it is left.
/// </summary>
public abstract class CarEditGroupAction : WDGroupedAction
{
    private static EditablePartTypeEnum editablePartTypeValue;

    /// <summary>
    /// The car being edited.
    /// </summary>
    public static RaceCarData ModifiedCarDetail { get; set; }

    /// <summary>
    /// The part type being edited; setting it makes the car's part of that type partModifying.
    /// </summary>
    protected static EditablePartTypeEnum editablePartType
    {
        get { return editablePartTypeValue; }
        set
        {
            editablePartTypeValue = value;
            PartsData part = null;
            if (ModifiedCarDetail != null)
            {
                ModifiedCarDetail.partsDict.TryGetValue(value, out part);
            }
            partModifying = part;
        }
    }

    protected static PartsType partsType;

    protected static PartsData partModifying;

    /// <summary>
    /// The group's pages that stay over its states (addGroupPage).
    /// </summary>
    protected static readonly List<MainUIController.PageEnum> groupPages = new List<MainUIController.PageEnum>();

    /// <summary>
    /// The panel kept over the group's pages while the car is edited, when the scene has one.
    /// </summary>
    protected static UIPanelView editPanel;

    private static bool isGroupSet;

    private static Action onGroupSet;

    /// <summary>
    /// Runs once the room car is ready, after the page is entered.
    /// </summary>
    protected Action onCarReady;

    protected override void groupFirstPageEntering()
    {
        isGroupSet = false;
        CarManager.SetupRaceCar(CarRoomController.Instance.CustomModelCar, ModifiedCarDetail, _carName =>
        {
            CarRoomController.Instance.SetCustomCarVisible(true);
            isGroupSet = true;
            Action waiting = onGroupSet;
            onGroupSet = null;
            if (waiting != null)
            {
                waiting();
            }
        });
    }

    protected override void firstPageEntering()
    {
        this.checkgateIsGroupSet(() =>
        {
            if (this.onCarReady != null)
            {
                this.onCarReady();
            }
        });
    }

    protected override void groupLeaving()
    {
        foreach (MainUIController.PageEnum page in groupPages)
        {
            MainUIController.Instance.DestoryPage(page);
        }
        groupPages.Clear();
        CarRoomController.Instance.SetCustomCarVisible(false);
    }

    /// <summary>
    /// Runs the callback once the group is set (the room car is ready): at once, or when it is.
    /// </summary>
    protected void checkgateIsGroupSet(Action _callback)
    {
        if (isGroupSet)
        {
            _callback();
        }
        else
        {
            onGroupSet += _callback;
        }
    }

    /// <summary>
    /// The part type whose inventory the group shows.
    /// </summary>
    protected void updateInventorySize(PartsType _type)
    {
        partsType = _type;
    }

    /// <summary>
    /// Puts a page over the group's states until the group is left (or the page is removed).
    /// </summary>
    protected void addGroupPage(MainUIController.PageEnum _page, Action _onPanelSet, Action _onShown, ChangePanelSubmission.ChangeActionFlag _flag)
    {
        if (!groupPages.Contains(_page))
        {
            groupPages.Add(_page);
        }
        UIPanelView view = MainUIController.Instance.AddPanelView(MainUIController.GetPageView(_page));
        if (_onPanelSet != null)
        {
            _onPanelSet();
        }
        view.PlayViewEnterAnimation(_onShown);
    }

    /// <summary>
    /// After the game server changed the part being modified: the reply's basic data is kept, the
    /// player's parts reload, and the part (on the edited car too) is read again.
    /// </summary>
    protected void reloadPartModifying(Dictionary<string, object> _reply, Action _onReloaded)
    {
        GameDataManager.PlayerDataManager.UpdateInfo((Dictionary<string, object>)((Dictionary<string, object>)_reply["data"])["info"]);
        PlayerAPIHandler.ReloadPlayerPartsData(_isLoaded =>
        {
            if (_isLoaded)
            {
                partModifying = GameDataManager.PlayerDataManager.GetPartsData(partModifying.id);
                ModifiedCarDetail.partsDict[editablePartType] = partModifying;
                _onReloaded();
            }
        });
    }

    protected string getEventName(FsmEvent _event)
    {
        return _event.Name;
    }

    /// <summary>
    /// The page's Back: the state machine gets BACK.
    /// </summary>
    protected virtual void pageBacked()
    {
        this.changeAction("BACK", null, ChangePanelSubmission.ChangeActionFlag.Default);
    }
}
