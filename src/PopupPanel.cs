using System;
using System.Collections.Generic;

/// <summary>
/// A popup made by PopupController: a title, a message and its buttons (valueAry 0 and 1,
/// buttonList in order). A button answers onResponded with its response, then the popup closes.
/// </summary>
public class PopupPanel : UIPanelView
{
    public enum ResponseEnum
    {
        Yes,
        No,
        Ok
    }

    public Action<ResponseEnum> onResponded;

    protected ResponseEnum[] buttonResponses = new ResponseEnum[0];

    /// <summary>
    /// Shows the texts and gives each button, in order, its label and response.
    /// </summary>
    public void SetContent(string _title, string _message, string[] _buttonLabels, ResponseEnum[] _responses)
    {
        this.textDict[this.valueAry[0]] = _title;
        this.textDict[this.valueAry[1]] = _message;
        for (int i = 0; i < this.buttonList.Count; i++)
        {
            bool isUsed = i < _buttonLabels.Length;
            this.buttonList[i].gameObject.SetActive(isUsed);
            UnityEngine.UI.Text label = this.buttonList[i].GetComponentInChildren<UnityEngine.UI.Text>();
            if (isUsed && label != null)
            {
                this.textDict[label] = _buttonLabels[i];
            }
        }
        this.buttonResponses = _responses;
        if (this.isSet)
        {
            this.SetAutoLocalization();
        }
    }

    /// <summary>
    /// The content of a popup made from data: TITLE, MSG and the OK button's label.
    /// </summary>
    public virtual void SetData(Dictionary<string, object> _data)
    {
        object title, message, ok;
        _data.TryGetValue("TITLE", out title);
        _data.TryGetValue("MSG", out message);
        _data.TryGetValue("OK", out ok);
        this.SetContent((string)title ?? string.Empty, (string)message ?? string.Empty, new[] { (string)ok ?? "OK" }, new[] { ResponseEnum.Ok });
    }

    protected override void Set()
    {
        this.OnClickPanelButton += (int _idx) =>
        {
            ResponseEnum response = this.buttonResponses[_idx];
            PopupController.DeletePopup(this);
            if (this.onResponded != null)
            {
                this.onResponded(response);
            }
        };
        base.Set();
    }
}
