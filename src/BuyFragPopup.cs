using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Picks how many of a timed shop offer (PACKAGE_DATA) of a part's fragments (PART_DATA) to buy:
/// - and + change the quantity, up to the offer's buy limit and what the player can pay, and the
/// total price follows (StoreDataManager.FindFragCost). OK answers Ok; BuyQty is the quantity.
/// </summary>
public class BuyFragPopup : PopupPanel
{
    [SerializeField]
    protected PartsDetailsBox partsDetailsBox;

    [SerializeField]
    protected Button minusButton;

    [SerializeField]
    protected Button plusButton;

    [SerializeField]
    protected Text qtyText;

    [SerializeField]
    protected Text costText;

    protected StoreDataManager.Currency currency;
    protected int buyCount;
    protected int basePrice;
    protected int maxQty;

    public int BuyQty { get; protected set; }

    public override void SetData(Dictionary<string, object> _data)
    {
        base.SetData(_data);
        PartsData partsData = (PartsData)_data["PART_DATA"];
        var packageData = (Dictionary<string, object>)_data["PACKAGE_DATA"];
        this.partsDetailsBox.SetData(string.Empty, partsData);
        this.currency = ((string)packageData["costType"]).ParseTo<StoreDataManager.Currency>();
        this.buyCount = Convert.ToInt32(packageData["buyCount"]);
        this.basePrice = StoreDataManager.GetFragBasePrice(Convert.ToInt32(packageData["baseCost"]), partsData.grade);
        this.maxQty = packageData.ContainsKey("limit") ? Convert.ToInt32(packageData["limit"]) - this.buyCount : int.MaxValue;
        this.ShowQty(1);
    }

    protected override void Set()
    {
        this.minusButton.onClick.AddListener(() => this.ShowQty(this.BuyQty - 1));
        this.plusButton.onClick.AddListener(() => this.ShowQty(this.BuyQty + 1));
        base.Set();
    }

    /// <summary>
    /// At least one; more only within the limit and the player's currency.
    /// </summary>
    protected void ShowQty(int _qty)
    {
        if (_qty < 1 || (_qty > this.BuyQty && (_qty > this.maxQty ||
            StoreDataManager.FindFragCost(_qty, this.buyCount, this.basePrice) > GameDataManager.PlayerDataManager.GetCurrency(this.currency))))
        {
            _qty = Math.Max(this.BuyQty, 1);
        }
        this.BuyQty = _qty;
        this.qtyText.text = _qty.ToString();
        this.costText.text = StoreDataManager.FindFragCost(_qty, this.buyCount, this.basePrice).ToString();
    }
}
