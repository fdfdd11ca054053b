using System;
using System.Collections;
using Ralmero.Localization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A part to pick in a list: icon, name and level, with highlight (picked), new and in-use marks.
/// A tap picks it, two taps within doubleClickTime also raise the double click, and a press held
/// for holdTime raises the hold instead of the tap.
/// </summary>
public class PartSelectCell : ItemCell, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    [SerializeField]
    protected Text nameText;

    [SerializeField]
    protected Text levelText;

    [SerializeField]
    protected GameObject highlight;

    [SerializeField]
    protected GameObject newMark;

    [SerializeField]
    protected GameObject inUseMark;

    [SerializeField]
    protected float holdTime = 0.5f;

    [SerializeField]
    protected float doubleClickTime = 0.3f;

    protected PartsData partsData;
    protected int index;
    protected Action<int, ItemCell> onClick, onDoubleClick, onHeld;
    protected Coroutine holding;
    protected bool isHeld;
    protected float lastClickTime = float.NegativeInfinity;

    public PartsData PartsData
    {
        get { return this.partsData; }
        set
        {
            this.partsData = value;
            this.nameText.text = RalmeroDynamicLocalizer.Get(value.partsId);
            this.levelText.text = value.level + "/" + value.maxLevel;
            this.inUseMark.SetActive(this.IsInUse());
        }
    }

    /// <summary>
    /// A part fitted to a car is in use.
    /// </summary>
    public bool IsInUse()
    {
        return this.partsData != null && !string.IsNullOrEmpty(this.partsData.carId);
    }

    public void SetHighligh(bool _isOn)
    {
        this.highlight.SetActive(_isOn);
    }

    public void SetNew(bool _isNew)
    {
        this.newMark.SetActive(_isNew);
    }

    public void SetupButtonListener(int _idx, Action<int, ItemCell> _onClick, Action<int, ItemCell> _onDoubleClick, Action<int, ItemCell> _onHeld)
    {
        this.index = _idx;
        this.onClick = _onClick;
        this.onDoubleClick = _onDoubleClick;
        this.onHeld = _onHeld;
    }

    /// <summary>
    /// The cell's Button, where it has one (the tutorial highlights it).
    /// </summary>
    public Button Button
    {
        get { return this.GetComponent<Button>(); }
    }

    /// <summary>
    /// Picks the cell as a tap does.
    /// </summary>
    public void InvokeClickButton()
    {
        Raise(this.onClick);
    }

    public void OnPointerDown(PointerEventData _eventData)
    {
        this.isHeld = false;
        this.holding = this.StartCoroutine(this.WaitHold());
    }

    public void OnPointerUp(PointerEventData _eventData)
    {
        if (this.holding != null)
        {
            this.StopCoroutine(this.holding);
            this.holding = null;
        }
    }

    public void OnPointerClick(PointerEventData _eventData)
    {
        if (this.isHeld)
        {
            this.isHeld = false;
            return;
        }
        bool isDouble = Time.time - this.lastClickTime <= this.doubleClickTime;
        this.lastClickTime = isDouble ? float.NegativeInfinity : Time.time;
        Raise(this.onClick);
        if (isDouble)
        {
            Raise(this.onDoubleClick);
        }
    }

    protected IEnumerator WaitHold()
    {
        yield return new WaitForSeconds(this.holdTime);
        this.holding = null;
        this.isHeld = true;
        Raise(this.onHeld);
    }

    protected void Raise(Action<int, ItemCell> _handler)
    {
        if (_handler != null)
        {
            _handler(this.index, this);
        }
    }
}
