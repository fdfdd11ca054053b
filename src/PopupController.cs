using System.Collections.Generic;
using Ralmero.Localization;
using UnityEngine;

/// <summary>
/// Opens the game's popups on the front canvas. A popup opened with PopupActionEnum.Queue waits
/// until the popups shown before it are closed.
/// </summary>
public static class PopupController
{
    public enum PopupActionEnum
    {
        Default,
        Queue
    }

    private static readonly List<PopupPanel> shown = new List<PopupPanel>();
    private static readonly Queue<PopupPanel> queued = new Queue<PopupPanel>();
    private static GameObject loadingPopup;

    public static bool IsShowingPopup
    {
        get
        {
            shown.RemoveAll(p => p == null);
            return shown.Count > 0;
        }
    }

    private static PopupPanel Create(string _prefab, PopupActionEnum _action)
    {
        PopupPanel prefab = Resources.Load<PopupPanel>("Popups/" + _prefab);
        PopupPanel popup = Object.Instantiate(prefab, MainUIController.Instance.FrontUICanvas.transform, false);
        if (_action == PopupActionEnum.Queue && IsShowingPopup)
        {
            popup.gameObject.SetActive(false);
            queued.Enqueue(popup);
        }
        else
        {
            shown.Add(popup);
        }
        return popup;
    }

    public static PopupPanel AddConfirmPopup(string _title, string _message, string _yes, string _no, PopupActionEnum _action = PopupActionEnum.Default)
    {
        PopupPanel popup = Create("ConfirmPopup", _action);
        popup.SetContent(_title, _message, new[] { _yes, _no }, new[] { PopupPanel.ResponseEnum.Yes, PopupPanel.ResponseEnum.No });
        return popup;
    }

    public static PopupPanel AddMessagePopup(string _title, string _message, string _button = "OK", PopupActionEnum _action = PopupActionEnum.Default, object _param = null)
    {
        PopupPanel popup = Create("MessagePopup", _action);
        popup.SetContent(_title, _message, new[] { _button }, new[] { PopupPanel.ResponseEnum.Ok });
        return popup;
    }

    /// <summary>
    /// A popup made from data: its TYPE names the prefab (Popups/TYPE + "Popup"), the rest its content.
    /// </summary>
    public static PopupPanel AddPopup(Dictionary<string, object> _data, PopupActionEnum _action = PopupActionEnum.Default)
    {
        PopupPanel popup = Create((string)_data["TYPE"] + "Popup", _action);
        popup.SetData(_data);
        return popup;
    }

    /// <summary>
    /// The server's error code ("error") as a localized message.
    /// </summary>
    public static PopupPanel AddErrorPopup(Dictionary<string, object> _response)
    {
        return AddMessagePopup(RalmeroDynamicLocalizer.Get("ERROR"), ErrorText(_response));
    }

    /// <summary>
    /// The server's error with a retry choice: Yes means retry.
    /// </summary>
    public static PopupPanel AddErrorConfirmPopup(Dictionary<string, object> _response)
    {
        return AddConfirmPopup(RalmeroDynamicLocalizer.Get("ERROR"), ErrorText(_response), RalmeroDynamicLocalizer.Get("RETRY"), RalmeroDynamicLocalizer.Get("CANCEL"));
    }

    private static string ErrorText(Dictionary<string, object> _response)
    {
        object error;
        return _response != null && _response.TryGetValue("error", out error) ? RalmeroDynamicLocalizer.Get(error.ToString()) : RalmeroDynamicLocalizer.Get("ERROR");
    }

    public static void AddLoadingPopup()
    {
        if (loadingPopup == null)
        {
            loadingPopup = Object.Instantiate(Resources.Load<GameObject>("Popups/LoadingPopup"), MainUIController.Instance.FrontUICanvas.transform, false);
        }
    }

    public static void RemoveLoadingPopup()
    {
        if (loadingPopup != null)
        {
            Object.Destroy(loadingPopup);
            loadingPopup = null;
        }
    }

    /// <summary>
    /// The popup shown last, or null.
    /// </summary>
    public static PopupPanel GetCurrentTopPupup()
    {
        return IsShowingPopup ? shown[shown.Count - 1] : null;
    }

    public static void RemoveTopPopup()
    {
        if (IsShowingPopup)
        {
            DeletePopup(shown[shown.Count - 1]);
        }
    }

    /// <summary>
    /// Closes a popup; when none is left showing, the next queued one is shown.
    /// </summary>
    public static void DeletePopup(PopupPanel _popup)
    {
        shown.Remove(_popup);
        _popup.DestroyView();
        if (!IsShowingPopup && queued.Count > 0)
        {
            PopupPanel next = queued.Dequeue();
            shown.Add(next);
            next.gameObject.SetActive(true);
        }
    }

    #region Social (issue 14)
    /// <summary>
    /// Another player's card (Popups/PlayerInfoPopup): _onButton gets each action button's
    /// PlayerInfoPopup.ButtonIdx, _onResponded the close; _onCreated runs once it is made.
    /// </summary>
    public static PopupPanel AddPlayerInfoPopup(Dictionary<string, object> _info, bool _isRaceable, string _title,
        System.Action<int> _onButton, System.Action<PopupPanel.ResponseEnum> _onResponded, System.Action<PopupPanel> _onCreated)
    {
        PlayerInfoPopup popup = (PlayerInfoPopup)Create("PlayerInfoPopup", PopupActionEnum.Default);
        popup.SetPlayerInfo(_info, _isRaceable, _title);
        popup.onClickButton = _onButton;
        popup.onResponded = _onResponded;
        if (_onCreated != null)
        {
            _onCreated(popup);
        }
        return popup;
    }
    #endregion
}
