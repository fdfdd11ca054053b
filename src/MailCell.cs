using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A mail in the inbox: its title, a new mark, its rewards (PartItemCells) and its expiry; the
/// cell reports expiry once, on the first frame at or past the time. A tap raises the listener
/// with the cell's index.
/// </summary>
public class MailCell : ItemCell
{
    [SerializeField]
    protected Text titleText;

    [SerializeField]
    protected GameObject newMark;

    [SerializeField]
    protected ItemCellSetter rewardSetter;

    [SerializeField]
    protected Button button;

    protected int index;
    protected Action<int, ItemCell> onClick;
    protected DateTime expireTime = DateTime.MaxValue;
    protected Action onExpired;

    public string Title
    {
        get { return this.titleText.text; }
        set { this.titleText.text = value; }
    }

    public void SetNew(bool _isNew)
    {
        this.newMark.SetActive(_isNew);
    }

    public void SetExpireTime(DateTime _time, Action _onExpired)
    {
        this.expireTime = _time.Kind == DateTimeKind.Local ? _time.ToUniversalTime() : _time;
        this.onExpired = _onExpired;
    }

    public void SetItems(int count, ItemCellSetter.ItemSetterDelegate onSetItemCell)
    {
        this.rewardSetter.SetItems(count, onSetItemCell);
    }

    public void SetupButtonListener(int _idx, Action<int, ItemCell> _onClick)
    {
        this.index = _idx;
        if (this.onClick == null)
        {
            this.button.onClick.AddListener(() => this.onClick(this.index, this));
        }
        this.onClick = _onClick;
    }

    protected void Update()
    {
        if (this.onExpired != null && DateTime.UtcNow >= this.expireTime)
        {
            Action expired = this.onExpired;
            this.onExpired = null;
            expired();
        }
    }
}
