using System;
using System.Collections.Generic;
using Ralmero.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Another player's card: name, level, avatar and the action buttons (by ButtonIdx) that its
/// opener makes visible; RACE shows when the player is raceable. An action button reports its
/// index and leaves the popup open; the close button answers Ok.
/// </summary>
public class PlayerInfoPopup : PopupPanel
{
    public enum ButtonIdx
    {
        GUILD,
        RACE,
        ADD_FRIEND,
        DEL_FRIEND
    }

    public Action<int> onClickButton;

    [SerializeField]
    protected Text nameText;

    [SerializeField]
    protected Text levelText;

    [SerializeField]
    protected Image avatarImage;

    [Tooltip("By ButtonIdx.")]
    [SerializeField]
    protected Button[] actionButtons = new Button[0];

    protected bool isRaceable;

    public void SetPlayerInfo(Dictionary<string, object> _info, bool _isRaceable, string _title)
    {
        this.isRaceable = _isRaceable && _info.ContainsKey("car");
        this.SetContent(RalmeroDynamicLocalizer.Get(_title), string.Empty, new[] { "CLOSE" }, new[] { ResponseEnum.Ok });
        this.nameText.text = (string)_info["name"];
        this.levelText.text = GameDataManager.PlayerDataManager.GetLevel(Convert.ToInt32(_info["exp"])).ToString();
        this.avatarImage.sprite = ResourcesManager.GetIcon((string)_info["avatarId"]);
        this.SetButtonVisible(new ButtonIdx[0]);
    }

    public void SetButtonVisible(ButtonIdx[] _visible)
    {
        for (int i = 0; i < this.actionButtons.Length; i++)
        {
            bool isVisible = Array.IndexOf(_visible, (ButtonIdx)i) >= 0 || ((ButtonIdx)i == ButtonIdx.RACE && this.isRaceable);
            this.actionButtons[i].gameObject.SetActive(isVisible);
        }
    }

    protected override void Set()
    {
        for (int i = 0; i < this.actionButtons.Length; i++)
        {
            int idx = i;
            this.actionButtons[i].onClick.AddListener(() =>
            {
                if (this.onClickButton != null)
                {
                    this.onClickButton(idx);
                }
            });
        }
        base.Set();
    }
}
