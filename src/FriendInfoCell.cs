using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's row in the social lists: name, level, last login, avatar and the buttons the
/// player's relation allows (ButtonMode). The gift button waits for the gift timer, counting down.
/// </summary>
public class FriendInfoCell : ItemCell
{
    public enum ButtonIdx
    {
        Home,
        Add,
        Remove,
        Accept,
        Gift
    }

    /// <summary>
    /// Pending: a request to the player (Accept, Remove); New: a stranger (Add); InList: a friend
    /// (Gift, Remove); Waiting: a request sent by the player (Remove). Home is always shown.
    /// </summary>
    public enum ButtonMode
    {
        Pending,
        New,
        InList,
        Waiting
    }

    private static readonly ButtonIdx[][] modeButtons =
    {
        new[] { ButtonIdx.Home, ButtonIdx.Accept, ButtonIdx.Remove },
        new[] { ButtonIdx.Home, ButtonIdx.Add },
        new[] { ButtonIdx.Home, ButtonIdx.Gift, ButtonIdx.Remove },
        new[] { ButtonIdx.Home, ButtonIdx.Remove }
    };

    [SerializeField]
    protected Text nameText;

    [SerializeField]
    protected Text levelText;

    [SerializeField]
    protected Text lastLoginText;

    [Tooltip("By ButtonIdx.")]
    [SerializeField]
    protected Button[] buttons = new Button[0];

    [SerializeField]
    protected Text giftTimerText;

    protected int index;
    protected Action<int, ButtonIdx> onClick;
    protected DateTime giftTime;

    public string PlayerName { set { this.nameText.text = value; } }
    public string Level { set { this.levelText.text = value; } }
    public string LastLogin { set { this.lastLoginText.text = value; } }

    public void SetButtonInteractable(ButtonIdx _btn, bool _interactable)
    {
        this.buttons[(int)_btn].interactable = _interactable;
    }

    public void SetButtonListener(ButtonMode _mode, int _idx, Action<int, ButtonIdx> _onClick)
    {
        this.index = _idx;
        for (int i = 0; i < this.buttons.Length; i++)
        {
            ButtonIdx btn = (ButtonIdx)i;
            this.buttons[i].gameObject.SetActive(Array.IndexOf(modeButtons[(int)_mode], btn) >= 0);
            if (this.onClick == null)
            {
                this.buttons[i].onClick.AddListener(() => this.onClick(this.index, btn));
            }
        }
        this.onClick = _onClick;
        this.giftTimerText.gameObject.SetActive(_mode == ButtonMode.InList);
    }

    /// <summary>
    /// Gifting is open again at this time (UTC); until then the gift button is off and the time
    /// left shows.
    /// </summary>
    public void SetGiftTimer(DateTime _time)
    {
        this.giftTime = _time;
        this.Update();
    }

    protected void Update()
    {
        TimeSpan left = this.giftTime - DateTime.UtcNow;
        bool isOpen = left.TotalSeconds <= 0;
        this.buttons[(int)ButtonIdx.Gift].interactable = isOpen;
        this.giftTimerText.text = isOpen ? string.Empty : string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }
}
