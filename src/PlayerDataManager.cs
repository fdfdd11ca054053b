using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The signed-in player's data, as the game server sends it: the basic data ("info": name, avatar,
/// exp, currencies), stamina, part inventory sizes, stage ranks, the daily bonus and the mails.
/// </summary>
public class PlayerDataManager
{
    private static int[] levelExp;

    public string FriendCode { get; private set; }

    public Dictionary<string, object> BasicData { get; private set; } = new Dictionary<string, object>();

    /// <summary>
    /// By stamina type (StaminaType names): "value" and "max".
    /// </summary>
    public Dictionary<string, object> Stamina { get; private set; } = new Dictionary<string, object>();

    /// <summary>
    /// The part inventory's size by part type.
    /// </summary>
    public Dictionary<string, object> Inventory { get; private set; } = new Dictionary<string, object>();

    public Dictionary<string, object> StageRecords { get; private set; } = new Dictionary<string, object>();

    public Dictionary<string, object> DailyBonusRecord { get; private set; }

    public List<string> MailIds { get; private set; } = new List<string>();

    public Dictionary<string, Dictionary<string, object>> MailData { get; private set; } = new Dictionary<string, Dictionary<string, object>>();

    public string AvatarId
    {
        get { return BasicData.ContainsKey("avatar") ? (string)BasicData["avatar"] : string.Empty; }
    }

    public int PlayerLevel
    {
        get { return GetLevel(GetInt("exp")); }
    }

    public int Exp
    {
        get { return GetInt("exp"); }
    }

    public void SetFriendCode(string _friendCode)
    {
        FriendCode = _friendCode;
    }

    /// <summary>
    /// Everything the login or sign-up hands over; each part is optional.
    /// </summary>
    public void SetStartingData(Dictionary<string, object> _data)
    {
        if (_data.ContainsKey("info"))
        {
            BasicData = new Dictionary<string, object>();
            UpdateInfo((Dictionary<string, object>)_data["info"]);
        }
        if (_data.ContainsKey("stamina"))
        {
            UpdateStamina((Dictionary<string, object>)_data["stamina"]);
        }
        if (_data.ContainsKey("inventory"))
        {
            UpdateInventory((Dictionary<string, object>)_data["inventory"]);
        }
        if (_data.ContainsKey("stageRecords"))
        {
            StageRecords = (Dictionary<string, object>)_data["stageRecords"];
        }
    }

    /// <summary>
    /// The player's team, when the basic data names one, is loaded with the player's data.
    /// </summary>
    public void LoadPlayerTeamData(Action<bool> _callback)
    {
        _callback(true);
    }

    /// <summary>
    /// Copies the sent values into the basic data; gives the change of each number.
    /// </summary>
    public Dictionary<string, int> UpdateInfo(Dictionary<string, object> _info)
    {
        Dictionary<string, int> update = new Dictionary<string, int>();
        foreach (KeyValuePair<string, object> pair in _info)
        {
            if (ClassExtensions.IsNumber(pair.Value))
            {
                update[pair.Key] = Convert.ToInt32(pair.Value) - GetInt(pair.Key);
            }
            BasicData[pair.Key] = pair.Value;
        }
        return update;
    }

    private int GetInt(string _key)
    {
        return BasicData.ContainsKey(_key) ? Convert.ToInt32(BasicData[_key]) : 0;
    }

    public int GetCurrency(StoreDataManager.Currency _currency)
    {
        return GetInt(_currency.ToString());
    }

    public void AddCurrency(StoreDataManager.Currency _currency, int _amount)
    {
        BasicData[_currency.ToString()] = GetCurrency(_currency) + _amount;
    }

    /// <summary>
    /// The level reached with this exp (Resources/Data/PlayerLevel: the exp each level starts at).
    /// </summary>
    public int GetLevel(int _exp)
    {
        LoadLevelExp();
        int level = 1;
        while (level < levelExp.Length && _exp >= levelExp[level])
        {
            level++;
        }
        return level;
    }

    /// <summary>
    /// The exp the level starts at (past the last level, the last level's).
    /// </summary>
    public int GetLevelExp(int _level)
    {
        LoadLevelExp();
        return levelExp[Mathf.Clamp(_level, 1, levelExp.Length) - 1];
    }

    private static void LoadLevelExp()
    {
        if (levelExp == null)
        {
            var table = (Dictionary<string, object>)MiniJSON.Json.Deserialize(Resources.Load<TextAsset>("Data/PlayerLevel").text);
            levelExp = ((List<object>)table["exp"]).ConvertAll(Convert.ToInt32).ToArray();
        }
    }

    public int GetStageRank(string _stageId)
    {
        return HasStageRecord(_stageId) ? Convert.ToInt32(StageRecords[_stageId]) : 0;
    }

    public bool HasStageRecord(string _stageId)
    {
        return StageRecords.ContainsKey(_stageId);
    }

    public void UpdateStamina(Dictionary<string, object> _stamina)
    {
        foreach (KeyValuePair<string, object> pair in _stamina)
        {
            Stamina[pair.Key] = pair.Value;
        }
    }

    public void UpdateInventory(Dictionary<string, object> _inventory)
    {
        foreach (KeyValuePair<string, object> pair in _inventory)
        {
            Inventory[pair.Key] = pair.Value;
        }
    }

    /// <summary>
    /// Adds granted items ({type, qty}): currencies to the basic data, stamina types to their value.
    /// </summary>
    public void AddRewards(List<object> _rewards)
    {
        foreach (Dictionary<string, object> reward in _rewards)
        {
            string type = (string)reward["type"];
            int qty = reward.ContainsKey("qty") ? Convert.ToInt32(reward["qty"]) : 1;
            StoreDataManager.Currency currency;
            if (Enum.TryParse(type, out currency))
            {
                AddCurrency(currency, qty);
            }
            else if (type == "frag")
            {
                AddFragments((string)reward["id"], qty);
            }
            else if (Stamina.ContainsKey(type))
            {
                var stamina = (Dictionary<string, object>)Stamina[type];
                stamina["value"] = Convert.ToInt32(stamina["value"]) + qty;
            }
        }
    }

    public void UpdateDailyBonusRecord(Dictionary<string, object> _record)
    {
        DailyBonusRecord = _record;
    }

    /// <summary>
    /// Today's daily bonus was collected: its items are added.
    /// </summary>
    public void AddDailyBonusItem(List<object> _items)
    {
        AddRewards(_items);
        if (DailyBonusRecord != null)
        {
            DailyBonusRecord["collected"] = true;
        }
    }

    /// <summary>
    /// The mailbox from the server's reply: "data" holds each mail by its id, in order.
    /// </summary>
    public void SetMailData(Dictionary<string, object> _reply)
    {
        MailIds = new List<string>();
        MailData = new Dictionary<string, Dictionary<string, object>>();
        foreach (KeyValuePair<string, object> mail in (Dictionary<string, object>)_reply["data"])
        {
            MailIds.Add(mail.Key);
            MailData[mail.Key] = (Dictionary<string, object>)mail.Value;
        }
    }

    public void ReadMail(List<string> _mailIds)
    {
        foreach (string id in _mailIds)
        {
            GameLocalSaveManager.SetMailRead(id);
        }
    }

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

    /// <summary>
    /// The item ids of the player's parts of that type fitted to no car.
    /// </summary>
    public List<string> GetFreeParts(PartsType _type)
    {
        List<string> free = new List<string>();
        foreach (Dictionary<string, object> part in this.parts.Values)
        {
            if (!part.ContainsKey("carId") && ((string)part[PART_KEY_PART_TYPE]).ToLower() == _type.ToString().ToLower())
            {
                free.Add((string)part[PART_KEY_ITEM_ID]);
            }
        }
        return free;
    }

    public int GetMaterialQty(string _matId)
    {
        int qty;
        return this.materials.TryGetValue(_matId, out qty) ? qty : 0;
    }
    #endregion

    #region Cars (issue 14; the car room issue completes them)
    private string mainCarId;

    /// <summary>
    /// The player's main car: the one chosen in the garage while the player still has it, else
    /// the car of the first part fitted to one, or null.
    /// </summary>
    public string MainCarId
    {
        set
        {
            this.mainCarId = value;
        }
        get
        {
            if (this.mainCarId != null && this.GetCarsData().ContainsKey(this.mainCarId))
            {
                return this.mainCarId;
            }
            foreach (Dictionary<string, object> part in this.parts.Values)
            {
                if (part.ContainsKey("carId"))
                {
                    return (string)part["carId"];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// The car as race data take it: its carId and each part fitted to it, by part type.
    /// </summary>
    public Dictionary<string, object> GetCar(string _carId)
    {
        Dictionary<string, object> car = new Dictionary<string, object> { { "carId", _carId } };
        foreach (Dictionary<string, object> part in this.parts.Values)
        {
            if (part.ContainsKey("carId") && (string)part["carId"] == _carId)
            {
                car[(string)part[PART_KEY_PART_TYPE]] = part;
            }
        }
        return car;
    }

    public RaceCarData GetMainRaceCarData()
    {
        return GameDataManager.PartsDataManager.GetRaceCarData(this.GetCar(this.MainCarId));
    }

    /// <summary>
    /// The player's cars by carId, each as its carId and the item id of each part fitted to it,
    /// by part type (ToCarPartDict turns one into the car's race data form).
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> GetCarsData()
    {
        Dictionary<string, Dictionary<string, string>> cars = new Dictionary<string, Dictionary<string, string>>();
        foreach (Dictionary<string, object> part in this.parts.Values)
        {
            if (!part.ContainsKey("carId"))
            {
                continue;
            }
            string carId = (string)part["carId"];
            if (!cars.ContainsKey(carId))
            {
                cars[carId] = new Dictionary<string, string> { { "carId", carId } };
            }
            cars[carId][(string)part[PART_KEY_PART_TYPE]] = (string)part[PART_KEY_ITEM_ID];
        }
        return cars;
    }

    /// <summary>
    /// A car of GetCarsData with each part's item id replaced by the part's data.
    /// </summary>
    public Dictionary<string, object> ToCarPartDict(Dictionary<string, string> _carData)
    {
        Dictionary<string, object> car = new Dictionary<string, object>();
        foreach (KeyValuePair<string, string> entry in _carData)
        {
            car[entry.Key] = entry.Key == "carId" || entry.Key == "name" ? (object)entry.Value : this.GetPlayerPart(entry.Value);
        }
        return car;
    }

    /// <summary>
    /// A part's data as the server now holds it.
    /// </summary>
    public void UpdatePart(Dictionary<string, object> _part)
    {
        this.parts[(string)_part[PART_KEY_ITEM_ID]] = _part;
    }
    #endregion

    #region Tutorial
    private const string TutorialDoneKey = "TutorialDone";

    /// <summary>
    /// Whether the player on this device has finished the tutorial (kept beside its saved step).
    /// </summary>
    public bool TutorialDone
    {
        get { return PlayerPrefs.GetInt(TutorialDoneKey, 0) == 1; }
        set
        {
            PlayerPrefs.SetInt(TutorialDoneKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    #endregion

    #region Shop
    private readonly Dictionary<string, int> fragments = new Dictionary<string, int>();

    /// <summary>
    /// The fragments of that part the player holds.
    /// </summary>
    public int GetFragmentsCount(string _partId)
    {
        int count;
        return this.fragments.TryGetValue(_partId, out count) ? count : 0;
    }

    private void AddFragments(string _partId, int _qty)
    {
        this.fragments[_partId] = GetFragmentsCount(_partId) + _qty;
    }
    #endregion
}
