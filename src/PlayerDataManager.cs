using System;
using System.Collections.Generic;

/// <summary>
/// The signed-in player's data, as the game server sends it.
/// </summary>
public class PlayerDataManager
{
    public string FriendCode { get; private set; }

    public void SetFriendCode(string _friendCode)
    {
        FriendCode = _friendCode;
    }

    #region Currency (issue 9 owns these; its versions replace them)
    private readonly Dictionary<StoreDataManager.Currency, int> currencies = new Dictionary<StoreDataManager.Currency, int>();

    public int GetCurrency(StoreDataManager.Currency _currency)
    {
        int amount;
        return this.currencies.TryGetValue(_currency, out amount) ? amount : 0;
    }

    public void AddCurrency(StoreDataManager.Currency _currency, int _amount)
    {
        this.currencies[_currency] = this.GetCurrency(_currency) + _amount;
    }
    #endregion

    #region Parts
    /// <summary>The keys of a player part's data.</summary>
    public readonly string PART_KEY_ITEM_ID = "itemId";
    public readonly string PART_KEY_PART_TYPE = "partType";

    private readonly Dictionary<string, Dictionary<string, object>> parts = new Dictionary<string, Dictionary<string, object>>();
    private readonly Dictionary<string, int> materials = new Dictionary<string, int>();

    /// <summary>
    /// The player's parts ("parts", each a part's data with its itemId) and materials
    /// ("materials", quantity by id), as the server lists them.
    /// </summary>
    public void UpdatePartsList(Dictionary<string, object> _data)
    {
        this.parts.Clear();
        foreach (object part in (List<object>)_data["parts"])
        {
            Dictionary<string, object> partDict = (Dictionary<string, object>)part;
            this.parts[(string)partDict[PART_KEY_ITEM_ID]] = partDict;
        }
        this.materials.Clear();
        object materialQtys;
        if (_data.TryGetValue("materials", out materialQtys))
        {
            foreach (KeyValuePair<string, object> material in (Dictionary<string, object>)materialQtys)
            {
                this.materials[material.Key] = Convert.ToInt32(material.Value);
            }
        }
    }

    /// <summary>
    /// The player's part's data, or null when the player has no such part.
    /// </summary>
    public Dictionary<string, object> GetPlayerPart(string _itemId)
    {
        Dictionary<string, object> part;
        return this.parts.TryGetValue(_itemId, out part) ? part : null;
    }

    public PartsData GetPartsData(string _itemId)
    {
        Dictionary<string, object> part = this.GetPlayerPart(_itemId);
        return part == null ? null : GameDataManager.PartsDataManager.CreatePartsData(part);
    }

    public int GetMaterialQty(string _matId)
    {
        int qty;
        return this.materials.TryGetValue(_matId, out qty) ? qty : 0;
    }
    #endregion
}

