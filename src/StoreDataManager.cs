using System;
using System.Collections.Generic;
using Ralmero.Localization;

/// <summary>
/// The shop's data as the game server sends it: the item shop and the gashapon draws.
/// </summary>
public class StoreDataManager
{
    public enum Currency
    {
        coins,
        gems,
        cash,
        giftpoints
    }

    /// <summary>
    /// The shop's categories, in the order of ShopPanelView.ButtonIdx (SelectShop casts one to the other).
    /// </summary>
    public enum PackageType
    {
        DRAW = 0,
        CURRENCY,
        ITEM,
        STAMINA,
        INVENTORY
    }

    public Dictionary<string, object> ItemData { get; private set; }

    public List<object> DrawList { get; private set; }

    public void UpdateItemData(Dictionary<string, object> _data)
    {
        ItemData = _data;
    }

    public void UpdataDarwList(List<object> _draws)
    {
        DrawList = _draws;
    }

    public void UpdataDarwDict(Dictionary<string, object> _draw)
    {
        DrawList = new List<object> { _draw };
    }

    /// <summary>
    /// Tells the player the currency is short; Yes (go to the shop) calls back true.
    /// </summary>
    public void ShowCurrencyNotEnoughPopup(Currency _currency, Action<bool> _callback, PopupController.PopupActionEnum _action = PopupController.PopupActionEnum.Default)
    {
        PopupPanel popup = PopupController.AddConfirmPopup(" ", string.Format(RalmeroDynamicLocalizer.Get("CURRENCY_NOT_ENOUGH"), RalmeroDynamicLocalizer.Get(_currency.ToString())),
            RalmeroDynamicLocalizer.Get("YES"), RalmeroDynamicLocalizer.Get("NO"), _action);
        popup.onResponded = _response => _callback(_response == PopupPanel.ResponseEnum.Yes);
    }

    #region Shop
    /// <summary>
    /// The promotion a package is flagged with.
    /// </summary>
    public enum PromoFlag
    {
        HOT,
        BEST,
        NEW,
        SALE
    }

    /// <summary>
    /// The shop's catalog: "inventory" (size tiers and their costs by part type), "stamina" (refill
    /// cost and limit by stamina type), "coins" (coin packages for gems), "iap" or "mycard" (gem
    /// packages for money).
    /// </summary>
    public Dictionary<string, object> StoreData { get; private set; }

    public void UpdateStoreData(Dictionary<string, object> _data)
    {
        StoreData = _data;
    }

    /// <summary>
    /// A fragment's price before any bought: the offer's base cost times the part's grade.
    /// </summary>
    public static int GetFragBasePrice(int _baseCost, int _grade)
    {
        return _baseCost * Math.Max(1, _grade);
    }

    /// <summary>
    /// The price of _qty more fragments when _buyCount were bought already: each one bought before
    /// adds a tenth of the base price.
    /// </summary>
    public static int FindFragCost(int _qty, int _buyCount, int _basePrice)
    {
        int cost = 0;
        for (int i = _buyCount; i < _buyCount + _qty; i++)
        {
            cost += _basePrice + _basePrice * i / 10;
        }
        return cost;
    }
    #endregion
}
