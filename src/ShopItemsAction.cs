using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using Ralmero.Localization;

/// <summary>
/// A shop category's state (packageType: a StoreDataManager.PackageType name): lists the
/// category's packages from the shop's catalog (the game server's) and the player's data, and
/// hands the panel's purchases to the store calls: inventory upgrades, stamina refills, coin
/// packages, gem packages (in-app, or MyCard where the catalog offers it) and the timed item shop,
/// which is listed again when it expires. After a purchase the list is set up again.
/// </summary>
[ActionCategory("GameUI")]
public class ShopItemsAction : FsmStateAction
{
    public string packageType;

    protected ShopItemsPanelView itemsPanel;
    protected StoreDataManager.PackageType type;
    protected bool isShown;

    public override void OnEnter()
    {
        itemsPanel = (ShopItemsPanelView)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.ShopItems);
        type = packageType.ParseTo<StoreDataManager.PackageType>();
        isShown = false;
        itemsPanel.OnClickPurchasePackage = HandleOnClickPurchasePackage;
        itemsPanel.OnItemExpired = ShowPackages;
        ShowPackages();
        Finish();
    }

    private void ShowPackages()
    {
        if (type == StoreDataManager.PackageType.ITEM)
        {
            StoreAPIHandler.GetItemShop(_success =>
            {
                if (_success && itemsPanel != null)
                {
                    itemsPanel.SetupItemPackage(GameDataManager.StoreDataManager.ItemData);
                    Show();
                }
            });
            return;
        }
        ServerCommManager.GetStoreData((bool _success, Dictionary<string, object> _data) =>
        {
            if (!_success)
            {
                PopupController.AddErrorPopup(_data);
                return;
            }
            GameDataManager.StoreDataManager.UpdateStoreData((Dictionary<string, object>)_data["data"]);
            if (itemsPanel != null)
            {
                SetupPackages(GameDataManager.StoreDataManager.StoreData);
            }
        });
    }

    private void SetupPackages(Dictionary<string, object> _storeData)
    {
        switch (type)
        {
            case StoreDataManager.PackageType.INVENTORY:
                itemsPanel.SetupInventoryPackage(GameDataManager.PlayerDataManager.Inventory, (Dictionary<string, object>)_storeData["inventory"]);
                break;
            case StoreDataManager.PackageType.STAMINA:
                // The panel reads the player's stamina as qty, max and the refills bought.
                var playerStamina = new Dictionary<string, object>();
                foreach (KeyValuePair<string, object> stamina in GameDataManager.PlayerDataManager.Stamina)
                {
                    var data = (Dictionary<string, object>)stamina.Value;
                    playerStamina[stamina.Key] = new Dictionary<string, object> { { "qty", data["value"] }, { "max", data["max"] }, { "refills", data.ContainsKey("refills") ? data["refills"] : 0 } };
                }
                itemsPanel.SetupStaminaPackage(playerStamina, (Dictionary<string, object>)_storeData["stamina"]);
                break;
            case StoreDataManager.PackageType.CURRENCY:
                var coins = (Dictionary<string, object>)_storeData["coins"];
                if (_storeData.ContainsKey("mycard"))
                {
                    itemsPanel.SetupCurrencyPackage(coins, (Dictionary<string, object>)_storeData["mycard"]);
                    break;
                }
                // Billing starts before the gem packages are listed; the store gives no prices here.
                VirtualStoreManager.Initialize((bool _ready, Dictionary<string, object> _error) =>
                {
                    if (itemsPanel != null)
                    {
                        itemsPanel.SetupCurrencyPackage(coins, (Dictionary<string, object>)_storeData["iap"], null);
                        Show();
                    }
                });
                return;
        }
        Show();
    }

    private void Show()
    {
        if (!isShown)
        {
            isShown = true;
            itemsPanel.PlayViewEnterAnimation();
        }
    }

    /// <summary>
    /// _costOrQty is the price paid, or for the item shop the quantity bought.
    /// </summary>
    private void HandleOnClickPurchasePackage(string _packageId, int _costOrQty, StoreDataManager.Currency _currency)
    {
        switch (type)
        {
            case StoreDataManager.PackageType.INVENTORY:
                StoreAPIHandler.UpgradePartLimit(_packageId, _costOrQty, _currency, OnPurchased);
                break;
            case StoreDataManager.PackageType.STAMINA:
                StoreAPIHandler.RefillStamina(_packageId, OnPurchased);
                break;
            case StoreDataManager.PackageType.CURRENCY:
                if (_currency == StoreDataManager.Currency.cash)
                {
                    StoreAPIHandler.PurchaseProduct(_packageId, (bool _success, Dictionary<string, object> _data) =>
                    {
                        if (!_success)
                        {
                            PopupController.AddErrorPopup(_data);
                        }
                        OnPurchased(_success);
                    });
                }
                else
                {
                    StoreAPIHandler.PurchaseCoinPackage(_packageId, (bool _success, Dictionary<string, object> _data) => OnPurchased(_success));
                }
                break;
            case StoreDataManager.PackageType.ITEM:
                StoreAPIHandler.PurchaseItem(_packageId, _costOrQty, (bool _success, List<object> _rewards) => OnPurchased(_success));
                break;
        }
    }

    private void OnPurchased(bool _success)
    {
        if (!_success)
        {
            return;
        }
        PopupController.AddMessagePopup(string.Empty, RalmeroDynamicLocalizer.Get("PURCHASE_DONE"));
        if (itemsPanel != null)
        {
            ShowPackages();
        }
    }
}
