/*
 * The cell keeps its price and currency in fields, and each setter pushes the new value straight
 * into its text or icon, so the setters keep what is shown in step with what is stored. A reused
 * cell can be set up again with SetupButtonListener: only the first call adds a button listener,
 * and later calls just swap the index and handler that this listener reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop cell: what it sells (text), its price (cost and currency icon) and a buy button that
/// raises the listener with the cell's package index.
/// </summary>
public class StoreCell : ItemCell
{
    [SerializeField]
    protected Text text;

    [SerializeField]
    protected Text costText;

    [SerializeField]
    protected Image currencyImage;

    [SerializeField]
    protected Button button;

    protected StoreDataManager.Currency currency;
    protected int cost;
    protected int index;
    protected Action<int, StoreCell> onClick;

    public string Text
    {
        get { return this.text.text; }
        set { this.text.text = value; }
    }

    public StoreDataManager.Currency Currency
    {
        get { return this.currency; }
        set
        {
            this.currency = value;
            this.currencyImage.sprite = UIResourceManager.GetCurrencyIcon(value);
        }
    }

    public int Cost
    {
        get { return this.cost; }
        set
        {
            this.cost = value;
            this.costText.text = value.ToString();
        }
    }

    public Text CostText { get { return this.costText; } }

    public Image CurrencyImage { get { return this.currencyImage; } }

    public void SetupButtonListener(int _idx, Action<int, StoreCell> _onClick)
    {
        this.index = _idx;
        if (this.onClick == null)
        {
            // The lambda reads index and onClick when the button is clicked, not when it is added,
            // so one listener serves every later setup; adding a listener on each call would raise
            // the handler once per setup on a single click.
            this.button.onClick.AddListener(() => this.onClick(this.index, this));
        }
        this.onClick = _onClick;
    }
}
