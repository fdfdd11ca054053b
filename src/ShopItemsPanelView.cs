/*
 * Builds the shop's package lists for one of four kinds (inventory upgrades, stamina refills,
 * currency packs and time-limited item offers) by filling item cells through ItemCellSetter
 * callbacks that read loosely typed dictionaries. Each Setup method sets packageType and rebuilds
 * packageKeys, so a cell's button index maps back to a package key. HandleOnClickItem uses that
 * index, the current kind and the cell's currency and cost to raise OnClickPackage, check the
 * player's balance, show a confirmation popup and finally raise OnClickPurchasePackage. Cash
 * packages skip the balance check and the confirmation. Item offers also start a countdown from
 * the data's expiry; when it runs out, the last confirmation popup is deleted and OnItemExpired is
 * raised. A Setup method must run before any click, since the click handler reads the lists and
 * dictionaries that the last Setup call stored.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Ralmero.Animation;
using Ralmero.Localization;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Color = UnityEngine.Color;
using EventTrigger = UnityEngine.EventSystems.EventTrigger;

public class ShopItemsPanelView : UIPanelView
{
    /// <summary>
    /// Raised with the package key, an amount and the currency once a purchase goes ahead. The
    /// amount is the cost for inventory, stamina and currency packs, but the bought quantity for
    /// item offers (BuyQty or 1). It is invoked without a null check, so a handler must be assigned
    /// before any cell can be clicked.
    /// </summary>
    public Action<string, int, StoreDataManager.Currency> OnClickPurchasePackage;
    /// <summary>
    /// Raised on every click before any balance or limit check, with the current kind, the clicked
    /// key and the cell's currency; it is optional.
    /// </summary>
    public Action<StoreDataManager.PackageType, string, StoreDataManager.Currency> OnClickPackage;
    /// <summary>
    /// Raised by onExpiredTimer after the item timer is disabled and any open confirmation popup is
    /// deleted.
    /// </summary>
    public Action OnItemExpired;

    /// <summary>
    /// Indexed by the integer value of the StaminaType parsed from a stamina key, so the array
    /// order has to follow the enum order.
    /// </summary>
    [SerializeField] private Sprite[] staminaIcons;
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private ItemCellSetter inventorySetter;
    [SerializeField] private ItemCellSetter refillPackageSetter;
    [SerializeField] private ItemCellSetter currencyPackageSetter;
    [SerializeField] private ItemCellSetter iapPackageSetter;
    [SerializeField] private ItemCellSetter itemPackageSetter;
    [SerializeField] private UITimer itemTimer;
    [SerializeField] private RalmeroCustomLinearAnimation timerAnimation;
    
    [SerializeField] private GameObject msgItem;
    [SerializeField] private Text msgText; 
    
    /// <summary>
    /// Kind of list currently shown. It chooses the confirmation branch in HandleOnClickItem and
    /// whether the timer animation is moved on enter and leave; it starts as INVENTORY.
    /// </summary>
    private StoreDataManager.PackageType packageType = StoreDataManager.PackageType.INVENTORY;

    /// <summary>
    /// Maps a button index to a package key and is rebuilt by each Setup method. For currency it
    /// holds the IAP or MyCard keys first and the coin keys after them. For items it starts empty
    /// and is filled by the cell callback.
    /// </summary>
    private List<string> packageKeys;
    /// <summary>
    /// Last confirmation popup opened, kept so timer expiry can delete it and so the BuyFrag
    /// response can read BuyQty from it.
    /// </summary>
    private PopupPanel confirmPopup;
    /// <summary>
    /// Stored by SetupStaminaPackage so a click can recheck qty, max and refills before confirming.
    /// </summary>
    private Dictionary<string, object> playerStaminaData;
    private Dictionary<string, object> storeStaminaData;
    /// <summary>
    /// Item offers in sorted order; index idx here is the same idx given to the item cells and
    /// their buttons.
    /// </summary>
    private List<object> itemPackageList;

    public StoreDataManager.PackageType PackageType
    {
        get { return packageType; }
        set { packageType = value; }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        FlurryTopManager.LogEnterPage("Shop","Item Select");
        // Reassigned on every enable, so the expiry handler is attached before any timer set later
        // in SetupItemPackage runs out.
        itemTimer.OnExpiredTimer = onExpiredTimer;
    }

    #region Setup Packages

    /// <summary>
    /// Setup Inventory Package
    /// </summary>
    /// <param name="playerInventoryData"></param>
    /// <param name="storeInventoryData"></param>
    public void SetupInventoryPackage(Dictionary<string, object> playerInventoryData,
        Dictionary<string, object> storeInventoryData)
    {
        // Shows the next upgrade step for each inventory kind. The player's size is looked up in
        // the store's "size" ladder and the following step's size, cost and currency are shown;
        // e.g. sizes [20,30,40] with player size 30 gives index 1, so the cell shows 30 and 40
        // with cost[2]. A size at the last step hides the cell, and a size not in the ladder gives
        // index -1, so step 0 is offered.
        MainUIController.Instance.SetMenuTitle("INV_SHOP",true,false,true);
        packageType = StoreDataManager.PackageType.INVENTORY;
       
        packageKeys = new List<string>(storeInventoryData.Keys);
        // Removing the key before SetItems keeps the indices given to the cell callback and the
        // click handler in step with the remaining keys.
        packageKeys.Remove("friend"); // remove friend for Special.

        // Cleared by any cell that is shown; the second delegate reads it to show the empty
        // message when every inventory kind is at its maximum.
        bool noItems = true;
        inventorySetter.SetItems(packageKeys.Count,
            delegate(int idx, ItemCell item)
            {
                var packageData = (Dictionary<string, object>) storeInventoryData[packageKeys[idx]];
                var sizeData = (List<object>) packageData["size"];
                var costData = (List<object>) packageData["cost"];
                var curData = (List<object>) packageData["currency"];
                var playerInvSize = playerInventoryData[packageKeys[idx]];
                // IndexOf compares with object equality, so a player size boxed as a different
                // numeric type from the ladder entries will not match and yields -1.
                var curInvSizeIdx = sizeData.IndexOf(playerInvSize);
                if (curInvSizeIdx >= sizeData.Count - 1)
                {
                    return false; // index out of range, means reaches the max inventory size.
                }

                StorePackageCell packageCell = (StorePackageCell) item;
                EditablePartTypeEnum editablePartType = EditablePartTypeEnum.frontroller;
                // The "roller" key is shown with the frontroller icon; every other key is parsed
                // directly as an EditablePartTypeEnum name.
                if (packageKeys[idx] != "roller")
                {
                    editablePartType = packageKeys[idx].ParseTo<EditablePartTypeEnum>();
                }
                packageCell.icon = UIResourceManager.GetEditablePartTypesSprite(editablePartType);

                packageCell.Text = string.Format(RalmeroDynamicLocalizer.Get("INVENTORY_LIMIT"),
                    RalmeroDynamicLocalizer.Get(packageKeys[idx]));
                packageCell.SubText(0, playerInvSize.ToString());
                packageCell.SubText(1, sizeData[curInvSizeIdx + 1].ToString());
                packageCell.Currency = ((string) curData[curInvSizeIdx + 1]).ParseTo<StoreDataManager.Currency>();
                packageCell.Cost = Convert.ToInt32(costData[curInvSizeIdx + 1]);
                // The key index is passed so HandleOnClickItem can read packageKeys at that
                // position.
                packageCell.SetupButtonListener(idx, HandleOnClickItem);
                noItems = false;
                return true;
            }, delegate
            {
                // Shows the empty-shop message only when no cell callback returned true.
                if (noItems)
                {
                    msgItem.SetActive(true);
                    msgText.text = RalmeroDynamicLocalizer.Get("SHOP_EMPTY");
                }
            });
    }

    /// <summary>
    /// Setup Stamina Package
    /// </summary>
    /// <param name="_playerStaminaData"></param>
    /// <param name="_storeStaminaData"></param>
    public void SetupStaminaPackage(Dictionary<string, object> _playerStaminaData,
        Dictionary<string, object> _storeStaminaData)
    {
        // Lists one refill per stamina kind. The store's "repeat" value sets the refill limit: an
        // empty value leaves count at -1 (no limit), 0 hides the package, and a positive number
        // shows "left of count" in the third sub text.
        MainUIController.Instance.SetMenuTitle("STAMINA_SHOP",true,false,true);
        playerStaminaData = _playerStaminaData;
        storeStaminaData = _storeStaminaData;
        packageType = StoreDataManager.PackageType.STAMINA;
        
        packageKeys = new List<string>(storeStaminaData.Keys);
        refillPackageSetter.SetItems(packageKeys.Count,
            delegate(int idx, ItemCell item)
            {
                var storePackageData = (Dictionary<string, object>) storeStaminaData[packageKeys[idx]];
                var count = -1;
                if (!string.IsNullOrEmpty(storePackageData["repeat"].ToString()))
                {
                    count = Convert.ToInt32(storePackageData["repeat"]);
                }

                // A repeat of 0 hides the package, so the later count < 1 test only ever sees -1.
                if (count == 0)
                {
                    return false;
                }

                var playerPackageData = (Dictionary<string, object>) playerStaminaData[packageKeys[idx]];
                var qty = Convert.ToInt32(playerPackageData["qty"]);
                var max = Convert.ToInt32(playerPackageData["max"]);

                StorePackageCell packageCell = (StorePackageCell) item;
                StaminaType staminaType = packageKeys[idx].ParseTo<StaminaType>();
                packageCell.icon = staminaIcons[(int) staminaType];
                packageCell.Text = string.Format(RalmeroDynamicLocalizer.Get("REFILL_STAMINA"),
                    RalmeroDynamicLocalizer.Get(packageKeys[idx]));
                packageCell.SubText(0, qty.ToString());
                // Full stamina shows "--" as the result; otherwise the second sub text shows qty +
                // max, e.g. qty 3 and max 10 shows 13.
                if (qty >= max)
                {
                    packageCell.SubText(1, "--");
                }
                else
                {
                    packageCell.SubText(1, (qty + max).ToString());
                }

                // Here count is -1 (no limit), so the refill counter text is hidden.
                if (count < 1)
                {
                    packageCell.SubTexts[2].enabled = false;
                }
                else
                {
                    // A player entry without "refills" counts as zero refills used.
                    var left = 0;
                    if (playerPackageData.ContainsKey("refills"))
                    {
                        left = Convert.ToInt32(playerPackageData["refills"]);
                    }

                    packageCell.SubText(2, string.Format(RalmeroDynamicLocalizer.Get("REFILL_LEFT"), left, count));
                }

                // The store's currency string and cost decide on click whether the balance check
                // and confirmation run.
                packageCell.Currency = ((string) storePackageData["currency"]).ParseTo<StoreDataManager.Currency>();
                packageCell.Cost = Convert.ToInt32(storePackageData["cost"]);
                packageCell.SetupButtonListener(idx, HandleOnClickItem);
                return true;
            });
    }

    /// <summary>
    /// Setup Currency Package - IAP
    /// </summary>
    /// <param name="storeCoinsData"></param>
    /// <param name="storeIAPData"></param>
    /// <param name="storeIAPMetaData">IAP data from Google loading before</param>
    public void SetupCurrencyPackage(Dictionary<string, object> storeCoinsData,
        Dictionary<string, object> storeIAPData,
        Dictionary<string, object> storeIAPMetaData)
    {
        // IAP keys fill packageKeys first and their count is kept so coin buttons get indices
        // after them; SetupCoinPackages then appends the coin keys.
        MainUIController.Instance.SetMenuTitle("CURRENCY_SHOP", true, false, true);
        packageType = StoreDataManager.PackageType.CURRENCY;
        packageKeys = new List<string>(storeIAPData.Keys);
        // Counted before SetupCoinPackages appends coin keys, so it is the offset that coin button
        // indices need.
        int numOfIapPackages = packageKeys.Count;
        SetupIAPPackages(storeIAPData, storeIAPMetaData);

        SetupCoinPackages(storeCoinsData, numOfIapPackages);
    }

    /// <summary>
    /// Setup Currency Package - My Card
    /// </summary>
    /// <param name="storeCoinsData"></param>
    /// <param name="storeMyCardData"></param>
    public void SetupCurrencyPackage(Dictionary<string, object> storeCoinsData,
        Dictionary<string, object> storeMyCardData)
    {
        // Same layout as the IAP overload, with the MyCard keys taking the slots before the coin
        // keys.
        MainUIController.Instance.SetMenuTitle("CURRENCY_SHOP", true, false, true);
        packageType = StoreDataManager.PackageType.CURRENCY;
        packageKeys = new List<string>(storeMyCardData.Keys);
        int numOfIapPackages = packageKeys.Count;
        SetupMyCardPackages(storeMyCardData);

        SetupCoinPackages(storeCoinsData, numOfIapPackages);
    }


    private void SetupIAPPackages(Dictionary<string, object> storeIAPData,
        Dictionary<string, object> storeIAPMetaData)
    {
        iapPackageSetter.SetItems(packageKeys.Count,
            delegate(int idx, ItemCell item)
            {
                // When "data" is present it must hold "hidden"; a true value hides the package.
                var packageData = (Dictionary<string, object>) storeIAPData[packageKeys[idx]];
                if (packageData.ContainsKey("data"))
                {
                    var data = (Dictionary<string, object>) packageData["data"];
                    if (Convert.ToBoolean(data["hidden"]))
                    {
                        return false;
                    }
                }
                StorePackageCell packageCell = (StorePackageCell) item;
                // -1 means no highlight; a non-empty "flag" string is parsed into a PromoFlag and
                // stored as its integer.
                packageCell.HighlightFlag = -1;
                if (packageData.ContainsKey("flag"))
                {
                    var flag = (string) packageData["flag"];
                    if (!string.IsNullOrEmpty(flag))
                    {
                        packageCell.HighlightFlag = (int) flag.ParseTo<StoreDataManager.PromoFlag>(true);
                    }
                }
                var rewards = (List<object>)packageData["rewards"];
                // Each reward fills the sub image and sub text at the same index with the gems
                // icon, so the cell needs at least as many sub images and texts as there are
                // rewards.
                for (int i = 0; i < rewards.Count; i++)
                {
                    var sub = (Dictionary<string, object>) rewards[i];
                    packageCell.SubImages[i].sprite =
                        UIResourceManager.GetCurrencyIcon(StoreDataManager.Currency.gems);
                    packageCell.SubText(i, sub["qty"].ToString());
                }

                packageCell.icon = ResourcesManager.GetIcon(packageKeys[idx]);
                packageCell.Text = RalmeroDynamicLocalizer.Get(packageKeys[idx]);
                // Marking the cell as cash makes HandleOnClickItem skip the balance check and the
                // confirmation popup.
                packageCell.Currency = StoreDataManager.Currency.cash;
                packageCell.CurrencyImage.gameObject.SetActive(false);
                string productId = string.Empty;
                if (packageData.ContainsKey("productId"))
                {
                    productId = (string)packageData["productId"];
                }

                // The price comes from the store metadata only when the product id has an entry
                // holding "CurrencyCode"; a price ending in ".00" loses it, e.g. "HK$38.00"
                // becomes "HK$38". Without such an entry, or with no metadata at all, the cost
                // text is the fixed "HKD".
                if (storeIAPMetaData != null && storeIAPMetaData.ContainsKey(productId) && 
                    ((Dictionary<string, object>) storeIAPMetaData[productId]).ContainsKey("CurrencyCode"))
                {
                    var meta = (Dictionary<string, object>) storeIAPMetaData[productId];
                    string price = meta["Price"].ToString(); 
                    if (price.EndsWith(".00"))
                    {
                        price = price.Remove(price.Length - 3);
                    }
                    packageCell.CostText.text = price;
                }
                else
                {
                    packageCell.CostText.text = "HKD";
                }

                packageCell.SetupButtonListener(idx, HandleOnClickItem);
                return true;
            });
    }

    private void SetupMyCardPackages(Dictionary<string, object> storeMyCardData)
    {
        // Unlike the IAP cells, "hidden" is optional here, "productId" is required and names both
        // the icon and the text, and the cost text is "MyCard" over the "amount" value, e.g.
        // amount 150 shows two lines, "MyCard" and "150".
        iapPackageSetter.SetItems(packageKeys.Count,
            delegate(int idx, ItemCell item)
            {
                var packageData = (Dictionary<string, object>) storeMyCardData[packageKeys[idx]];
                string amount = string.Empty;
                if (packageData.ContainsKey("data"))
                {
                    var data = (Dictionary<string, object>) packageData["data"];
                    if (data.ContainsKey("hidden") && Convert.ToBoolean(data["hidden"]))
                    {
                        return false;
                    }

                    if (data.ContainsKey("amount"))
                    {
                        amount = data["amount"].ToString();
                    }
                }

                string productId = (string)packageData["productId"];
                StorePackageCell packageCell = (StorePackageCell) item;
                packageCell.HighlightFlag = -1;
                var rewards = (List<object>)packageData["rewards"];
                for (int i = 0; i < rewards.Count; i++)
                {
                    var sub = (Dictionary<string, object>) rewards[i];
                    packageCell.SubImages[i].sprite =
                        UIResourceManager.GetCurrencyIcon(StoreDataManager.Currency.gems);
                    packageCell.SubText(i, sub["qty"].ToString());
                }

                packageCell.icon = ResourcesManager.GetIcon(productId);
                packageCell.Text = RalmeroDynamicLocalizer.Get(productId);
                packageCell.Currency = StoreDataManager.Currency.cash;
                packageCell.CurrencyImage.gameObject.SetActive(false);

                // An absent "amount" leaves only "MyCard" and an empty second line.
                packageCell.CostText.text = "MyCard" + "\n" + amount;
          
                packageCell.SetupButtonListener(idx, HandleOnClickItem);
                return true;
            });
    }
    
    /// <summary>
    /// Setup Currency Package - Coin
    /// </summary>
    /// <param name="storeCoinsData"></param>
    /// <param name="numOfIapPackage"></param>
    private void SetupCoinPackages(Dictionary<string, object> storeCoinsData, int numOfIapPackage)
    {
        // Coin keys are appended after the IAP or MyCard keys and added through AddItems on a
        // separate setter.
        var coinKeys = new List<string>(storeCoinsData.Keys);
        packageKeys.AddRange(coinKeys);
        
        currencyPackageSetter.AddItems(coinKeys.Count,
            delegate(int idx, ItemCell item)
            {
                var packageData = (Dictionary<string, object>) storeCoinsData[coinKeys[idx]];
                StorePackageCell packageCell = (StorePackageCell) item;
                packageCell.HighlightFlag = -1;
                if (packageData.ContainsKey("flag"))
                {
                    var flag = (string) packageData["flag"];
                    if (!string.IsNullOrEmpty(flag))
                    {
                        packageCell.HighlightFlag = (int) flag.ParseTo<StoreDataManager.PromoFlag>(true);
                    }
                }

                packageCell.icon = ResourcesManager.GetIcon(coinKeys[idx]);
                packageCell.Text = RalmeroDynamicLocalizer.Get(coinKeys[idx]);
                packageCell.SubText(0, packageData["coins"].ToString());

                // A positive "extraCoins" is shown as a bonus; zero or less hides the second sub
                // text.
                int extra = Convert.ToInt32(packageData["extraCoins"]);
                if (extra > 0)
                {
                    packageCell.SubText(1, extra.ToString());
                }
                else
                {
                    packageCell.SubTexts[1].enabled = false;
                }

                // Gem pricing sends clicks through the balance check and the confirmation popup.
                packageCell.Currency = StoreDataManager.Currency.gems;
                packageCell.Cost = Convert.ToInt32(packageData["gems"]);

                // Offsets the index past the IAP keys so it points at the appended coin key; e.g.
                // 4 IAP packages and coin index 1 gives 5.
                packageCell.SetupButtonListener(idx + numOfIapPackage, HandleOnClickItem);

                return true;
            });
    }

    public void SetupItemPackage(Dictionary<string, object> itemsData)
    {
        RalmeroDebug.UpdateDictionary("SetupItemPackage", itemsData);
        // SetTimer compares this value with DateTime.UtcNow, so it is treated as a UTC time.
        var expireTime = Convert.ToDateTime((string) itemsData["expires"]);
        SetTimer(expireTime);
        
        itemPackageList = (List<object>) itemsData["items"];
        // Sorts the list held in itemsData in place by itemId text; cell indices and the click
        // handler both refer to this sorted order.
        itemPackageList.Sort((x, y) =>
        {
            var X = (Dictionary<string, object>) x;
            var Y = (Dictionary<string, object>) y;
            return X["itemId"].ToString().CompareTo(Y["itemId"].ToString());
        });
        
        MainUIController.Instance.SetMenuTitle("ITEM_SHOP",true,false,true);
        // The timed-offer message is always shown on the item shop, even when the list is empty.
        msgItem.SetActive(true);
        msgText.text = RalmeroDynamicLocalizer.Get("ITEM_SHOP_TIME_MSG");
        packageType = StoreDataManager.PackageType.ITEM;
        // Filled by the cell callback with each item's "sku"; packageKeys[idx] matches item idx
        // only if the callback runs once per index in ascending order.
        packageKeys = new List<string>();

        itemPackageSetter.SetItems(itemPackageList.Count,
            delegate(int idx, ItemCell item)
            {
                var itemData = (Dictionary<string, object>) itemPackageList[idx];
                packageKeys.Add((string) itemData["sku"]);
                StorePartCell packageCell = (StorePartCell) item;
                SetItems(packageCell, itemData);

                var itemId = itemData["itemId"].ToString();
                var partsData = GameDataManager.PartsDataManager.CreatePartsData(itemId);
                var paymentType = (string) itemData["costType"];
                packageCell.Currency = paymentType.ParseTo<StoreDataManager.Currency>();
                var buyCount = Convert.ToInt32(itemData["buyCount"]);
                // The base price is derived from "baseCost" and the part's grade; the shown cost
                // is FindFragCost for one unit given the "buyCount" already bought.
                var baseCost = StoreDataManager.GetFragBasePrice(Convert.ToInt32(itemData["baseCost"]),
                    partsData.grade);
                packageCell.Cost = StoreDataManager.FindFragCost(1, buyCount, baseCost);
                packageCell.SetupButtonListener(idx, HandleOnClickItem);
                return true;
            });
    }

    public void SetTimer(DateTime expireTime)
    {
        // Counts down only when the expiry is still in the future; an expiry now or in the past
        // disables the timer.
        if ((expireTime - DateTime.UtcNow).TotalSeconds > 0)
        {
            itemTimer.SetCountDownTimer(expireTime);
        }
        else
        {
            itemTimer.DisableTimer();
        }
    }
    
    private void onExpiredTimer()
    {
        // Deletes the last confirmation popup, which may belong to an offer from the expired list,
        // before telling listeners.
        itemTimer.DisableTimer();
        if (confirmPopup != null)
        {
            PopupController.DeletePopup(confirmPopup);
        }
        
        if (OnItemExpired != null)
        {
            OnItemExpired();
        }
    }

    /// <summary>
    /// Fills the inner item cell by "itemType". Currency types enable the icon and show the qty,
    /// and stamina types use the stamina icon. Parts and fragments get part data, icon, grade and
    /// details, materials get their icon and grade, and both ticket types share the ticket icon.
    /// Any other type leaves the cell as it was.
    /// </summary>
    private void SetItems(StorePartCell packageCell, Dictionary<string, object> itemData)
    {
        var itemCell = packageCell.ItemCell;
        string type = (string) itemData["itemType"];
        if (type == "gems")
        {
            itemCell.icon = UIResourceManager.GetCurrencyIcon(StoreDataManager.Currency.gems);
            itemCell.IconImage.enabled = true;
            itemCell.Text = itemData["qty"].ToString();
        }
        else if (type == "coins")
        {
            itemCell.icon = UIResourceManager.GetCurrencyIcon(StoreDataManager.Currency.coins);
            itemCell.IconImage.enabled = true;
            itemCell.Text = itemData["qty"].ToString();
        }
        else if (type == "giftpoints")
        {
            itemCell.icon = UIResourceManager.GetCurrencyIcon(StoreDataManager.Currency.giftpoints);
            itemCell.IconImage.enabled = true;
            itemCell.Text = itemData["qty"].ToString();
        }
        else if (type == "Stamina")
        {
            itemCell.icon = UIResourceManager.GetStaminaIcon(StaminaType.Stamina);
            itemCell.Text = itemData["qty"].ToString();
        }
        else if (type == "EventKey")
        {
            itemCell.icon = UIResourceManager.GetStaminaIcon(StaminaType.EventKey);
            itemCell.Text = itemData["qty"].ToString();
        }
        else if (type == "PVCTicket")
        {
            itemCell.icon = UIResourceManager.GetStaminaIcon(StaminaType.PVCTicket);
            itemCell.Text = itemData["qty"].ToString();
        }
        else if (type == "part" || type == "frag")
        {
            string id = itemData["itemId"].ToString();

            // Part quantities carry an "x" prefix, which the click handler strips again when
            // building the purchase message.
            if (itemData.ContainsKey("qty"))
            {
                itemCell.Text = "x" + itemData["qty"].ToString();
            }

            var partsData = GameDataManager.PartsDataManager.CreatePartsData(id);
            UIResourceManager.SetPartIcon(partsData.resId, itemCell.IconImage, partsData.type);
            itemCell.Type = type.ParseTo<PartItemCell.ItemType>();
            itemCell.rank = UIResourceManager.GetGradeIcon((GradeStar) partsData.grade);
            // Body parts are tinted with the body colour and get their sticker drawn on the cover
            // image.
            if (partsData.type == PartsType.body)
            {
                string cover = ((BodyData) partsData).sticker;
                itemCell.IconImage.color = ((BodyData) partsData).color;
                UIResourceManager.SetPartIcon(cover, itemCell.IconCoverImg, partsData.type);
            }

            packageCell.DetailsBox.SetData(RalmeroDynamicLocalizer.Get(id), partsData);
            // Fragment offers show the player's fragment count against the part's frag value.
            if (type == "frag")
            {
                packageCell.Text = string.Format(RalmeroDynamicLocalizer.Get("PLAYER_FRAG_LEFT"),
                    GameDataManager.PlayerDataManager.GetFragmentsCount(id),
                    partsData.frag);
            }
        }
        else if (type == "mat")
        {
            itemCell.Type = PartItemCell.ItemType.mat;
            // Materials and tickets are keyed by "id", not "itemId".
            UIResourceManager.SetMaterialIcon((string) itemData["id"], itemCell.IconImage);
            itemCell.Text = itemData["qty"].ToString();
            var materialId = (string) itemData["id"];
            var data = GameDataManager.PartsDataManager.GetMaterialData(materialId);
            var grade = Convert.ToInt32(data["grade"]);
            itemCell.rank = UIResourceManager.GetGradeIcon((GradeStar) grade);
        }
        else if (type == "draw")
        {
            UIResourceManager.SetDrawTicketIcon((string) itemData["id"], itemCell.IconImage);
            
            itemCell.Text = itemData["qty"].ToString();
        }
        else if (type == "drawticket")
        {
            UIResourceManager.SetDrawTicketIcon((string) itemData["id"], itemCell.IconImage);
            
            itemCell.Text = itemData["qty"].ToString();
        }
    }

    #endregion

    #region Handler

    private void HandleOnClickItem(int packageIdx, StoreCell cell)
    {
        // Notifies first, then cash packages go straight to purchase. Other currencies compare the
        // cost with the player's balance: too little opens the not-enough popup, enough builds a
        // confirmation for the current kind. Yes or Ok on that popup raises
        // OnClickPurchasePackage.
        if (OnClickPackage != null)
        {
            OnClickPackage(packageType, packageKeys[packageIdx], cell.Currency);
        }

        var cost = cell.Cost;
        if (cell.Currency == StoreDataManager.Currency.cash)
        {
            OnClickPurchasePackage(packageKeys[packageIdx], cost, StoreDataManager.Currency.cash);
        }
        else
        {
            // Check the player's currency is equal or more than cost.
            if (cost > GameDataManager.PlayerDataManager.GetCurrency(cell.Currency))
            {
                // Choosing to buy in the not-enough popup moves the UI to the currency shop.
                GameDataManager.StoreDataManager.ShowCurrencyNotEnoughPopup(cell.Currency, delegate (bool goPurchase)                  
                {
                    if (goPurchase)
                    {
                        MainUIController.Instance.MoveTo("SHOP/CURRENCY");
                    }
                }, PopupController.PopupActionEnum.Queue);
            }
            else
            {
                string message = string.Empty;
                // The currency is localized by its enum name, e.g. gems is looked up as "gems".
                string currencyName = RalmeroDynamicLocalizer.Get(Enum.GetName(typeof(StoreDataManager.Currency),
                    cell.Currency));
                switch (packageType)
                {
                    case StoreDataManager.PackageType.INVENTORY:
                        message = string.Format(RalmeroDynamicLocalizer.Get("PURCHASE_INVENTORY"),
                            cell.Cost.ToString(),
                            currencyName,
                            cell.Text);
                        break;
                    case StoreDataManager.PackageType.STAMINA:
                        // Rechecks stamina before confirming: a full bar shows STAMINA_FULL and
                        // stops. Otherwise, with a positive limit, refills used at or above it
                        // show the limit message and stop; e.g. repeat 3 and refills 3 is blocked,
                        // refills 2 goes on.
                        var playerPackageData = (Dictionary<string, object>) playerStaminaData[packageKeys[packageIdx]];
                        var qty = Convert.ToInt32(playerPackageData["qty"]);
                        var max = Convert.ToInt32(playerPackageData["max"]);
                        if (qty >= max)
                        {
                            PopupController.AddMessagePopup(
                                string.Empty,
                                string.Format(
                                    RalmeroDynamicLocalizer.Get("STAMINA_FULL"),
                                    RalmeroDynamicLocalizer.Get(packageKeys[packageIdx])),
                                string.Empty,
                                PopupController.PopupActionEnum.Queue);

                            return;
                        }

                        var storePackageData = (Dictionary<string, object>) storeStaminaData[packageKeys[packageIdx]];
                        var count = -1;
                        if (!string.IsNullOrEmpty(storePackageData["repeat"].ToString()))
                        {
                            count = Convert.ToInt32(storePackageData["repeat"]);
                        }

                        // Only positive limits are checked; -1 means no limit.
                        if (count > 0)
                        {
                            var left = 0;
                            if (playerPackageData.ContainsKey("refills"))
                            {
                                left = Convert.ToInt32(playerPackageData["refills"]);
                            }

                            if (left >= count)
                            {
                                PopupController.AddMessagePopup(
                                    string.Empty,
                                    string.Format(
                                        RalmeroDynamicLocalizer.Get("STAMINA_REFILL_LIMIT"),
                                        RalmeroDynamicLocalizer.Get(packageKeys[packageIdx]), count),
                                    string.Empty,
                                    PopupController.PopupActionEnum.Queue);
                                return;
                            }
                        }

                        message = string.Format(RalmeroDynamicLocalizer.Get("PURCHASE_REFILL_STAMINA"),
                            cell.Cost.ToString(),
                            currencyName,
                            cell.Text);
                        break;
                    case StoreDataManager.PackageType.CURRENCY:
                        message = string.Format(RalmeroDynamicLocalizer.Get("PURCHASE_CURRENCY"),
                            cell.Cost.ToString(),
                            currencyName,
                            cell.Text);
                        break;
                    // Item offers open their own popup here and skip the shared one below. With
                    // BUY_FRAG_POPUP unlocked, the buy popup's BuyQty is sent on Ok; otherwise a
                    // yes/no popup sends a quantity of 1.
                    case StoreDataManager.PackageType.ITEM:
                        var itemData = (Dictionary<string, object>) itemPackageList[packageIdx];
                        var itemId = (string) itemData["itemId"];
                        var playerFragCount = GameDataManager.PlayerDataManager.GetFragmentsCount(itemId);
                        var packageItemCell = (StorePartCell) cell;
                        var item = GameDataManager.PartsDataManager.CreatePartsData(itemId);
                        if (GameDataManager.SystemSettingManager.CheckFunctionUnlock("BUY_FRAG_POPUP"))
                        {
                            var popupData = new Dictionary<string, object>();
                            popupData.Add("TYPE", PopupType.BuyFrag.ToString());
                            popupData.Add("PART_DATA", item);
                            popupData.Add("PACKAGE_DATA", itemData);
                            PartsType type = PartsDataManager.GetPartsTypeByPartId(itemId);
                            popupData.Add("TITLE", RalmeroDynamicLocalizer.Get("BUY_FRAG"));
                            popupData.Add("MSG",RalmeroDynamicLocalizer.Get("BUY_FRAG_MSG"));
                            popupData.Add("OK",RalmeroDynamicLocalizer.Get("CONFIRM"));
                            confirmPopup = PopupController.AddPopup(
                                popupData, PopupController.PopupActionEnum.Queue);
                            confirmPopup.onResponded = delegate(PopupPanel.ResponseEnum _response)
                            {
                                if (_response == PopupPanel.ResponseEnum.Ok)
                                {
                                    // BuyQty is read from confirmPopup when the response arrives,
                                    // not when the popup is made.
                                    OnClickPurchasePackage(packageKeys[packageIdx],
                                        ((BuyFragPopup)confirmPopup).BuyQty, cell.Currency);
                                }
                            };
                        }
                        else
                        {
                            message = string.Format(RalmeroDynamicLocalizer.Get("PURCHASE_ITEM"),
                                cell.Cost.ToString(),
                                currencyName,
                                RalmeroDynamicLocalizer.Get(packageItemCell.ItemCell.Type.GetName()),
                                packageItemCell.PartName,
                                packageItemCell.ItemCell.Text.Replace("x", string.Empty),
                                playerFragCount,
                                item.frag);
                            confirmPopup = PopupController.AddConfirmPopup(
                                string.Empty, message,
                                RalmeroDynamicLocalizer.Get("YES"),
                                RalmeroDynamicLocalizer.Get("NO"),
                                PopupController.PopupActionEnum.Queue);
                            confirmPopup.onResponded = delegate(PopupPanel.ResponseEnum _response)
                            {
                                if (_response == PopupPanel.ResponseEnum.Yes)
                                {
                                    OnClickPurchasePackage(packageKeys[packageIdx],
                                        1, cell.Currency);
                                }
                            };
                        }

                        break;
                    default:
                        // Any kind without a branch throws instead of showing a popup.
                        throw new ArgumentOutOfRangeException();
                }

                // Inventory, stamina and currency share one yes/no popup; Yes sends the cost read
                // before the popup opened.
                if (packageType != StoreDataManager.PackageType.ITEM)
                {
                    confirmPopup = PopupController.AddConfirmPopup(                      
                        string.Empty, message,
                        RalmeroDynamicLocalizer.Get("YES"),
                        RalmeroDynamicLocalizer.Get("NO"),
                        PopupController.PopupActionEnum.Queue);

                    confirmPopup.onResponded = delegate (PopupPanel.ResponseEnum _response)
                    {
                        if (_response == PopupPanel.ResponseEnum.Yes)
                        {
                            OnClickPurchasePackage(packageKeys[packageIdx],
                                cost, cell.Currency);
                        }
                    };
                }
            }
        }
    }

    #endregion


    public override void PlayViewEnterAnimation(Action callback)
    {
        // The timer animation is reset to state 0 and moved to state 1 only for the item kind, so
        // the timer appears on the item shop alone.
        timerAnimation.CurrentStateIndex = 0;
        if (packageType == StoreDataManager.PackageType.ITEM)
        {
            timerAnimation.RequestedStateIndex = 1;
        }
        base.PlayViewEnterAnimation(callback);
    }

    public override void PlayViewLeaveAnimation(Action callback)
    {
        // Only the item kind moves the timer back to state 0, as only it moved it out on enter.
        if (packageType == StoreDataManager.PackageType.ITEM)
        {
            timerAnimation.RequestedStateIndex = 0;
        }
        base.PlayViewLeaveAnimation(callback);
    }

}
