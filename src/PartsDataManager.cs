/*
 * Loads the static JSON tables (part levels and upgrade costs, race factors, part definitions, mod
 * and material data, ability thresholds) and turns player save records into typed part and car
 * objects. Initialize has to run first, because it fills the exp-to-level curve that every
 * CreatePartsData call evaluates and the flat part table whose entries are handed to each part
 * object. GetRaceCarData walks one car record, checks each part record against its checksum and
 * builds one PartsData per mount. The static helpers map part ids and mount points to part types
 * and supply the sort keys and the comparer for part lists, and the ability curves turn raw car
 * stats into grades.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using ReClassifiedWheels;
using Ralmero.Localization;
using MiniJSON;

public class PartsDataManager : MonoBehaviour {

    /// <summary>
    /// Key into the RaceFactorSetting table read by the RaceStaticFactors property; it picks which
    /// factor set is used.
    /// </summary>
    [SerializeField]
    private string raceStaticKey = "DEFAULT";

    //성능 보기
    public AnimationCurve[] engineCurves;
    /// <summary>
    /// One curve per CarAbility member, indexed by the enum's integer value; each maps a raw stat
    /// value to a grade.
    /// </summary>
    public AnimationCurve[] carAbilityCurves;

    #region Exp & levelup

    /// <summary>
    /// Maps cumulative exp (x) to level (y). It is rebuilt from JSON by LoadLevelExpCurve, which
    /// replaces any value set in the inspector.
    /// </summary>
    [SerializeField]
    private AnimationCurve levelExpCurve;

    /// <summary>
    /// levelData[i] is the cumulative exp at which level i + 1 starts, so index 0 is the level 1
    /// threshold.
    /// </summary>
    [SerializeField]
    private int[] levelData;

    /// <summary>
    /// upgradeCostTable[i] is the cost read for a part at level i + 1; it is filled in the same
    /// loop as levelData, so both arrays have the same length.
    /// </summary>
    [SerializeField]
    private int[] upgradeCostTable;

	#endregion

	#region Race Data (Statics, BodyEditCost, ModCost)
    
    /// <summary>
    /// Part type to part ids, in the order they appear in the type's JSON section.
    /// </summary>
    private Dictionary<PartsType, List<string>> _partsListDict;
    /// <summary>
    /// Flat map from part id to that part's static data, across all types; ids must be unique over
    /// every section.
    /// </summary>
    private Dictionary<string, Dictionary<string, object>> _partsDataDict;
    private Dictionary<string, object> _modDataDict;
    private Dictionary<string, object> _modMatDataDict;
    private Dictionary<string, object> _matDataDict;
    private Dictionary<string, object> _staticFactorDict;
    private Dictionary<string, object> _bodyEditCost;
    /// <summary>
    /// Keyed by the strings "1", "2", ...; each entry maps "rank" + grade to a cost.
    /// </summary>
    private Dictionary<string, object> _modCost;
    private bool _initialized = false;

	public bool IsInitialized { get { return _initialized; } }

	/// <summary>
	/// The flag is set before any table is loaded, so the gated getters report data from this point
	/// on. Race data must load before any part is created, because CreatePartsData reads the level
	/// curve built from it.
	/// </summary>
	public void Initialize(string partsData, string raceDataJson, string modJsonData, string abilityJsonData)
	{
		_initialized = true;
		SetupRaceData(raceDataJson);
		SetupPartsData(partsData);
		SetupModData(modJsonData);
		SetupCarAbilityCurves(abilityJsonData);
	}

	void SetupRaceData(string raceJson)
    {
        // PartsLevel, RaceFactorSetting, BodyEditCost and ModCost must all be present; a missing
        // key throws on the indexer.
        Dictionary<string, object> raceData = MiniJsonTools.JsonToDictionary(raceJson);
        // parts level data.
        LoadLevelExpCurve((List<object>)raceData["PartsLevel"]);

        //config static factor size
        _staticFactorDict = (Dictionary<string, object>)raceData["RaceFactorSetting"];

        _bodyEditCost = (Dictionary<string, object>)raceData["BodyEditCost"];

        _modCost = (Dictionary<string, object>)raceData["ModCost"];
    }

    /// <summary>
    /// Entry i becomes level i + 1, with its exp threshold and upgrade cost. Example: entries with
    /// exp 0, 100 and 250 give the keys (0,1), (100,2) and (250,3).
    /// </summary>
    void LoadLevelExpCurve(List<System.Object> tempLevel)
    {
        levelExpCurve = new AnimationCurve();
        levelData = new int[tempLevel.Count];
        upgradeCostTable = new int[tempLevel.Count];
        for (int i = 0; i < tempLevel.Count; i++)
        {
            Dictionary<string, object> levelDic = (Dictionary<string, object>)tempLevel[i];
            int lvl = i + 1;
            int exp = System.Convert.ToInt32(levelDic["exp"]);
            levelData[i] = exp;
            levelExpCurve.AddKey(exp, lvl);

            int upgradeCost = System.Convert.ToInt32(levelDic["upgradeCost"]);
            upgradeCostTable[i] = upgradeCost;
        }
        // The keys are set through AnimationCurveUtility after they are all added, so the curve's
        // shape between thresholds comes from that call rather than from AddKey's default
        // tangents.
        AnimationCurveUtility.SetCurveLinear(levelExpCurve);
    }

    /// <summary>
    /// exp -> level, exp
    /// </summary>
    /// <param name="currentExp"></param>
    /// <param name="level"></param>
    /// <param name="exp"></param>
    /// <param name="maxExp"></param>
    public void ExpToLevelData(int currentExp, out int level, out int exp, out int maxExp)
    {
        // The int cast truncates. With keys (100,2) and (250,3) and a curve running straight
        // between them, an exp of 150 evaluates to about 2.33 and gives level 2. Past the last
        // key, Evaluate returns the last key's value, so exp beyond the top threshold stays at the
        // maximum level.
        level = (int)levelExpCurve.Evaluate(currentExp);
        maxExp = GetMaxExp(level);
        if (level > 1)
        {
            // Exp is reported relative to the start of the current level. Tracing exp 150 with
            // thresholds 0, 100 and 250: level 2, exp 150 - 100 = 50, maxExp 250 - 100 = 150.
            exp = currentExp - levelData[level - 1];
        }
        else
        {
            exp = currentExp;
        }
    }

    /// <summary>
    /// Returns the exp span from this level's threshold to the next one. It returns 0 for the top
    /// level (level equal to the array length), which callers get as the max-level case.
    /// </summary>
    public int GetMaxExp(int level)
    {
        if (level < levelData.Length)
        {
            return (levelData[level] - levelData[level - 1]);
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Builds a new RaceStaticFactors on every access from the entry named by raceStaticKey; that
    /// key must exist in RaceFactorSetting.
    /// </summary>
    public RaceStaticFactors RaceStaticFactors
    {
        get
        {
            return new RaceStaticFactors((Dictionary<string, object>)_staticFactorDict[this.raceStaticKey]);
        }
    }

    public Dictionary<string, object> BodyEditCost
    {
		get { return _bodyEditCost; }
    }

    public Dictionary<string, object> ModCost
    {
		get { return _modCost; }
    }

    /// <summary>
    /// Row "count + 1" is clamped to the last row, so costs stop rising once count reaches the
    /// table size. Example: with 5 rows, count 0 reads row "1", count 7 reads row "5", and grade 2
    /// reads its "rank2" column.
    /// </summary>
    public int GetModCost(int count, int grade)
    {
        int index = count + 1;
        if(index > ModCost.Count)
        {
            index = ModCost.Count;
        }
        Dictionary<string, object> ModCostDict = (Dictionary<string, object>)ModCost[index.ToString()];
        string rankKey = "rank" + grade;
        return System.Convert.ToInt32(ModCostDict[rankKey]);
    }

    /// <summary>
    /// Only levels from 1 up to one below the table length return a cost. With 3 entries, level 2
    /// returns upgradeCostTable[1], while level 3, the top level, and level 0 return 0.
    /// </summary>
    public int GetUpgradeCost(int level)
    {
        if(level < upgradeCostTable.Length && level > 0)
        {
            return upgradeCostTable[level - 1];
        }
        return 0;
    }
    #endregion

    /// <summary>
    /// Battery is removed from the list of mount types; GetEditablePartTypeNames removes the same
    /// member by name, so the two arrays keep the same order.
    /// </summary>
    public EditablePartTypeEnum[] GetEditablePartTypes()
    {
        List<EditablePartTypeEnum> list = new List<EditablePartTypeEnum>((EditablePartTypeEnum[])Enum.GetValues(typeof(EditablePartTypeEnum)));
        list.Remove(EditablePartTypeEnum.battery);
        return list.ToArray();
    }

    public string[] GetEditablePartTypeNames()
    {
        List<string> list = new List<string>(Enum.GetNames(typeof(EditablePartTypeEnum)));
        list.Remove("battery");
        return list.ToArray();
    }
	
	/// <summary>
	/// The type comes from the text before the first underscore. For example, "tr_01" gives tire,
	/// while an id with no underscore or with an unlisted prefix falls back to battery.
	/// </summary>
	public static PartsType GetPartsTypeByPartId(string partId)
	{
		int separatorIndex = partId.IndexOf('_');
		if (separatorIndex == -1)
		{
			return PartsType.battery;
		}
		string prefix = partId.Substring(0, separatorIndex);
		if (prefix != null)
		{
			if (prefix == "sh") return PartsType.body;
			if (prefix == "c") return PartsType.chassis;
			if (prefix == "m") return PartsType.motor;
			if (prefix == "gr") return PartsType.gearset;
			if (prefix == "wh") return PartsType.wheel;
			if (prefix == "tr") return PartsType.tire;
			if (prefix == "stf") return PartsType.frontstay;
			if (prefix == "stm") return PartsType.midstay;
			if (prefix == "str") return PartsType.rearstay;
			if (prefix == "rr") return PartsType.roller;
		}
		return PartsType.battery;
	}

	/// <summary>
	/// 차 판넬의 마운트 상에는 스태빌라이져는 프론트/미드/리어 구분이 의미가 없으므로 제거한다.
	/// </summary>
	/// <param name="mountType"><see cref="EditablePartTypeEnum"/></param>
	/// <returns></returns>
	public static PartsType GetPartsTypeInMountPoint(EditablePartTypeEnum mountType)
	{
		switch (mountType)
		{
			case EditablePartTypeEnum.body: return PartsType.body;
			case EditablePartTypeEnum.chassis: return PartsType.chassis;
			case EditablePartTypeEnum.motor: return PartsType.motor;
			case EditablePartTypeEnum.gearset: return PartsType.gearset;
			case EditablePartTypeEnum.wheel: return PartsType.wheel;
			case EditablePartTypeEnum.tire: return PartsType.tire;
			case EditablePartTypeEnum.frontstay: return PartsType.frontstay;
			case EditablePartTypeEnum.midstay: return PartsType.midstay;
			case EditablePartTypeEnum.rearstay: return PartsType.rearstay;
			case EditablePartTypeEnum.frontroller:
			case EditablePartTypeEnum.midroller:
			case EditablePartTypeEnum.rearroller:
				return PartsType.roller;
			case EditablePartTypeEnum.battery: return PartsType.battery;
		}
		return PartsType.body; // 종잡을 수 없다면 바디로 리턴(문제되지 않음).
	}
    /// <summary>
    /// Builds a fresh player record for a part that has not been owned before: unlocked, zero exp,
    /// empty item id and slot list, and a type derived from the id prefix. It then goes through the
    /// same path as loaded records.
    /// </summary>
    public PartsData CreatePartsData(string partId)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["locked"] = false;
        data["exp"] = 0;
        data["itemId"] = string.Empty;
        data["slot"] = new List<object>();
        data["partId"] = partId;
        data["partType"] = Util.GetName(GetPartsTypeByPartId(partId));
        return CreatePartsData(data);
    }

    /// <summary>
    /// Returns null when the record has no part id. Otherwise it turns total exp into level data
    /// and picks the subclass from the record's partType text, which is lowercased before parsing.
    /// An id missing from the part table gets an empty static dictionary instead of failing.
    /// </summary>
    public PartsData CreatePartsData(Dictionary<string, object> playerData)
    {
        string partId = (string)playerData["partId"];
        if (string.IsNullOrEmpty(partId))
        {
            return null;
        }

        int exp = Convert.ToInt32(playerData["exp"]);
        int level, levelexp, levelMaxExp;
        ExpToLevelData(exp, out level, out levelexp, out levelMaxExp);

        switch (Util.ParseTo<PartsType>(playerData["partType"].ToString().ToLower()))
        {
            case PartsType.body:
                return new BodyData(level, levelexp, levelMaxExp, playerData, GetPartsDict(partId));
            case PartsType.chassis:
                return new ChassisData(level, levelexp, levelMaxExp, playerData, GetPartsDict(partId));
            case PartsType.motor:
                return new MotorData(level, levelexp, levelMaxExp, playerData, GetPartsDict(partId));
            case PartsType.gearset:
                return new GearsetData(level, levelexp, levelMaxExp, playerData, GetPartsDict(partId));
            case PartsType.wheel:
                return new WheelData(level, levelexp, levelMaxExp, playerData, GetPartsDict(partId));
            case PartsType.tire:
                return new TireData(level, levelexp, levelMaxExp, playerData, GetPartsDict(partId));
            case PartsType.battery:
                // Battery objects take only static data, so the record's exp and level are not
                // used for them.
                return new BatteryData(GetPartsDict(partId));
                // 스태빌라이저 추가
            case PartsType.frontstay:
                return new FrontStayData(level, levelexp, levelMaxExp, playerData, GetPartsDict(partId));
            case PartsType.midstay:
                return new MidStayData(level, levelexp, levelMaxExp, playerData, GetPartsDict(partId));
            case PartsType.rearstay:
                return new RearStayData(level, levelexp, levelMaxExp, playerData, GetPartsDict(partId));

            case PartsType.roller:			// 스태빌라이져의 루퍼.
				return new RollerData(level, levelexp, levelMaxExp, playerData, GetPartsDict(partId));				
			// Types without a dedicated case here get the base PartsData class.
			default:
				return new PartsData(level, levelexp, levelMaxExp, playerData, GetPartsDict(partId));
        }
    }

    /// <summary>
    /// A car record mixes metadata keys with mount keys. Each mount value that is a dictionary is
    /// checked against its checksum and becomes one part, and null or string values are skipped.
    /// real starts true and only turns false if some part record fails CheckPartSum.
    /// </summary>
    public RaceCarData GetRaceCarData(Dictionary<string, object> carDict)
    {
        RaceCarData raceCarData = new RaceCarData();
        raceCarData.partsDict = new Dictionary<EditablePartTypeEnum, PartsData>();
        raceCarData.powerups = new HashSet<PowerupsTypeEnum>();
        raceCarData.real = true;
        foreach (KeyValuePair<string, object> part in carDict)
        {
            if (part.Key == "name")
            {
                raceCarData.Name = (string)part.Value;
                continue;
            }
            else if (part.Key == "carId")
            {
                raceCarData.id = (string)part.Value;
                continue;
            }
            else if (part.Key == "powerups")
            {
                List<object> powerups = (List<object>)part.Value;
                foreach (object powerup in powerups)
                {
                    raceCarData.powerups.Add(Util.ParseTo<PowerupsTypeEnum>((string)powerup));
                }
                continue;
            }
            else if (part.Key == "shadow")
            {
                var shadowValue = Convert.ToBoolean(part.Value);
                raceCarData.shadow = shadowValue;
                continue;
            }
            // Mounts left empty arrive as null or as a string, so these are skipped before the
            // dictionary cast.
            if(part.Value == null || part.Value.IsType<string>())
            {
                continue;
            }

            Dictionary<string, object> partDict = (Dictionary<string, object>)part.Value;

            // The checksum is applied to every dictionary entry before the mount key is checked,
            // so an entry under an unrecognised key still counts toward the real flag.
            raceCarData.real = raceCarData.real && CheckPartSum(partDict);
            EditablePartTypeEnum partType = Util.ParseTo<EditablePartTypeEnum>(part.Key, true);
            // Keys that do not name an EditablePartTypeEnum member are skipped, so unrecognised
            // entries add no part.
            if (!Enum.IsDefined(typeof(EditablePartTypeEnum), partType))
            {
                continue;
            }
            PartsData pData = CreatePartsData(partDict);
            if(pData == null)
            {
                continue;
            }
            // Dictionary.Add throws if two keys parse to the same mount type.
            raceCarData.partsDict.Add(partType, CreatePartsData(partDict));
        }

        // A car without a name takes the localized text of its body part's id; if it has no body
        // part, the name stays empty.
        if (string.IsNullOrEmpty(raceCarData.Name))
        {
            if (raceCarData.partsDict.ContainsKey(EditablePartTypeEnum.body))
            {
                raceCarData.Name = RalmeroDynamicLocalizer.Get(raceCarData.partsDict[EditablePartTypeEnum.body].partsId);
            }
        }

        return raceCarData;
    }

    /// <summary>
    /// 파츠 데이터의 sum 값으로 위조 여부를 검사한다.
    /// </summary>
    /// <returns></returns>
    public bool CheckPartSum(Dictionary<string, object> partD)
    {     
        // A record without a "sum" field passes. Otherwise the stored text must equal the hash of
        // the record's numeric total.
        return partD.ContainsKey("sum") ? partD["sum"].ToString() == PartsDataManager.GetPartSum(partD) : true;
    }

    /// <summary>
    /// Adds up every numeric value except "color", then hashes the total's text. Example: exp 30
    /// and grade 2 with any color total 32, so the string "32" is hashed. Because the text of the
    /// double is compared, both sides must format the total the same way.
    /// </summary>
    private static string GetPartSum(Dictionary<string, object> partD)
    {
        double num = 0;
        for(int i = 0; i < partD.Count; i++)
        {
            var key = partD.ElementAt(i).Key;


            if (key != "color")
            {
                var value = partD.ElementAt(i).Value;

                if (ClassExtensions.IsNumber(value))
                {
                    num += Convert.ToDouble(value);
                }
            }
        }
        return Util.Md5Sum(num.ToString());
    }

    /// <summary>
    /// Every PartsType name must have a section in the JSON, or the lookup throws. Adding an id
    /// that already exists, even from another section, throws on Dictionary.Add.
    /// </summary>
    public void SetupPartsData(string jsonData)
    {
        _partsDataDict = new Dictionary<string, Dictionary<string, object>>();
        _partsListDict = new Dictionary<PartsType, List<string>>();
        Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize(jsonData);

        foreach (string type in Enum.GetNames(typeof(PartsType)))
        {
            List<string> partIds = new List<string>();

            Dictionary<string, object> list = (Dictionary<string, object>)json[type];
            for (int i = 0; i < list.Count; i++)
            {
                string id = list.ElementAt(i).Key;
                partIds.Add(id);
                Dictionary<string, object> data = (Dictionary<string, object>)list.ElementAt(i).Value;
                _partsDataDict.Add(id, data);
            }
            _partsListDict.Add(Util.ParseTo<PartsType>(type), partIds);
        }
    }

    public Dictionary<string, object> StaticFactorDict
    {
        get
        {
            return _staticFactorDict;
        }
    }

    public Dictionary<string, Dictionary<string, object>> AllPartsDataDict
    {
        get
        {
            // The getters below return null until Initialize has been called, so callers can tell
            // the tables have not been loaded.
            return _initialized ? _partsDataDict : null;
        }
    }

    public Dictionary<PartsType, List<string>> AllPartsListDict
    {
        get { return _initialized ? _partsListDict : null; }
    }

    public List<string> GetPartsList(PartsType type)
    {
        return _initialized ? _partsListDict[type] : null;
    }

    public bool HasPartsDict(string id)
    {
        return _partsDataDict.ContainsKey(id);
    }

    /// <summary>
    /// An unknown id yields a new empty dictionary, not null, so part constructors always receive a
    /// dictionary.
    /// </summary>
    public Dictionary<string, object> GetPartsDict(string id)
    {
        if (_partsDataDict.ContainsKey(id))
        {
            return _partsDataDict[id];
        }
        else
        {
            return new Dictionary<string, object>();
        }
    }

    /// <summary>
    /// The mod JSON must hold Mod, ModMaterials and Materials sections; the three are kept as raw
    /// dictionaries.
    /// </summary>
    private void SetupModData(string modJsonData)
    {
        var json = Json.Deserialize(modJsonData);
        _modDataDict = (Dictionary<string, object>)((Dictionary<string, object>)json)["Mod"];
        _modMatDataDict = (Dictionary<string, object>)((Dictionary<string, object>)json)["ModMaterials"];
        _matDataDict = (Dictionary<string, object>)((Dictionary<string, object>)json)["Materials"];
    }

    public Dictionary<string, object> AllModDataDict
    {
        get
        {
            return _initialized ? _modDataDict : null;
        }
    }

    /// <summary>
    /// Returns null both before initialization and for an unknown sub-type.
    /// </summary>
    public Dictionary<string, object> GetModData(string subType)
    {
        if (!_initialized) return null;
        if (!_modDataDict.ContainsKey(subType)) return null;
        return (Dictionary<string, object>)_modDataDict[subType];
    }

    public Dictionary<string, object> AllModMaterialDict
    {
        get
        {
            return _initialized ? _modMatDataDict : null;
        }
    }

    public Dictionary<string, object> AllMaterialDataDict
    {
        get
        {
            return _initialized ? _matDataDict : null;
        }
    }

    /// <summary>
    /// After initialization an unknown material id throws KeyNotFoundException rather than
    /// returning null.
    /// </summary>
    public Dictionary<string, object> GetMaterialData(string matId)
    {
        return _initialized ? (Dictionary<string, object>)_matDataDict[matId] : null;
    }

    /// <summary>
    /// Returns the materials needed to mod one slot of a part. Exactly one ModMaterials entry must
    /// match the part's type name, the slot type name and the part's grade as rank; no match or
    /// several matches give null. The part's own mod material, with the entry's m0qty, leads the
    /// list.
    /// </summary>
    public List<object> FindModMaterialList(PartsData partData, ModSlotType mType)
    {
        if (_modMatDataDict == null) { return null; }
        var pTypeStr = Enum.GetName(typeof(PartsType), partData.type);
        var mTypeStr = Enum.GetName(typeof(ModSlotType), mType);
        var iE = _modMatDataDict.Where<KeyValuePair<string, object>>((kvp) =>
        {
            var matDict = (Dictionary<string, object>)kvp.Value;
            if ((string)matDict["partType"] == pTypeStr
                && (string)matDict["modSlotType"] == mTypeStr
                && Convert.ToInt32(matDict["rank"]) == partData.grade)
            {
                return true;
            }

            return false;
        });

        var targets = iE.ToList();

        // Zero matches or more than one match are both treated as no result.
        if (targets == null || targets.Count != 1) return null;
        var target = targets[0];
        var tDict = (Dictionary<string, object>)target.Value;

        List<object> outList = new List<object>();

        string basicMat = string.Empty;
        int basicTotalAmt = 0;

        // m0qty is read only when the part has a mod material; without one, nothing is placed at
        // the front of the list.
        if (!string.IsNullOrEmpty(partData.modMatId))
        {
            basicMat = partData.modMatId;
            basicTotalAmt = Convert.ToInt32(tDict["m0qty"]);
            if (!string.IsNullOrEmpty(basicMat) && basicTotalAmt != 0)
            {
                Dictionary<string, object> basic = new Dictionary<string, object>();
                basic["mat"] = basicMat;
                basic["qty"] = basicTotalAmt;
                outList.Add(basic);
            }
        }

        List<object> matList = (List<object>)tDict["matlist"];
        for (int mIdx = 0; mIdx < matList.Count; mIdx++)
        {
            object matObj = matList[mIdx];
            Dictionary<string, object> matData = (Dictionary<string, object>)matObj;
            string mat = (string)matData["mat"];
            int qty = Convert.ToInt32(matData["qty"]);

            // Merges a matlist row that names the part's own material into the first element.
            // Example: modMatId "A" with m0qty 3 and rows A:2, B:0, C:4 gives A:5, C:4, with the
            // zero-quantity B dropped. When m0qty is 0, no leading element exists and a matching
            // row is added like any other.
            if (mat == basicMat && basicTotalAmt != 0)
            {
                //기본재료와 마테리얼과 일치시에는 수량만 합산함
                Dictionary<string, object> subtitutionMat = new Dictionary<string, object>();
                subtitutionMat["mat"] = basicMat;
                subtitutionMat["qty"] = basicTotalAmt + qty;

                //리스트의 보정값을 넣어줌
                outList[0] = subtitutionMat;
                continue;
            }

            if(qty != 0)
            {
                // Rows with a nonzero quantity are added as the table's own dictionary objects;
                // only the merged first element is a new dictionary.
                outList.Add(matData);
            }
        }

        return outList;
    }

    /// <summary>
    /// 파츠정렬옵션 @args
    /// 
    /// level
    /// rare
    /// "F_AREA"
    /// "AERO"
    /// "RESISTANCELESS"
    /// "BRAKE"
    /// "ROLLERANGLE"
    /// "MOTORCENTER"
    /// "DOUBLESHAFT"
    /// "REARBUMPER"
    /// "RPM"
    /// "TORQUE"
    /// "CURRENTSNSP"
    /// "RATIO"
    /// "RADIUS"
    /// "SIZE"
    /// "THICKNESS"
    /// "RESISTANCE"
    /// "DOWNFORCE"
    /// "TYPE"
    /// "STAB"
    /// "WEIGHT"
    /// new_parts
    /// </summary>
    public static List<string> GetPartSortOptions(EditablePartTypeEnum type)
    {
        // The mount type is first reduced to a part type, so the three roller mounts share the
        // roller options.
        return GetPartSortOptions(GetPartsTypeInMountPoint(type));
    }

    /// <summary>
    /// The list always starts with "level" and "rare" and ends with "WEIGHT" and "new_parts", with
    /// type-specific stat keys in between; battery gets only these four. Each key must have a
    /// matching case in ComparePartData.
    /// </summary>
    public static List<string> GetPartSortOptions(PartsType type)
	{
		List<string> stringList = new List<string>();
		stringList.Add("level");
		stringList.Add("rare");
		switch (type)
		{
			case PartsType.body:
                stringList.Add("F_AREA");
                stringList.Add("AERO");
                break;
			case PartsType.chassis:
                stringList.Add("RESISTANCELESS");
                stringList.Add("BRAKE");
                stringList.Add("ROLLERANGLE");
                stringList.Add("MOTORCENTER");
                stringList.Add("DOUBLESHAFT");
                stringList.Add("REARBUMPER");
                break;
            case PartsType.motor:
                stringList.Add("RPM");
                stringList.Add("TORQUE");
                stringList.Add("CURRENTSNSP");
                stringList.Add("DOUBLESHAFT");
                break;
            case PartsType.gearset:
                stringList.Add("RATIO");
                stringList.Add("RESISTANCELESS");
                stringList.Add("DOUBLESHAFT");
                break;
            case PartsType.wheel:
                stringList.Add("RADIUS");
                stringList.Add("SIZE");
                break;
            case PartsType.tire:
                stringList.Add("THICKNESS");
                stringList.Add("RESISTANCE");
                break;
            case PartsType.battery:
                break;
            case PartsType.frontstay:
                stringList.Add("DOWNFORCE");
                stringList.Add("SIZE");
                stringList.Add("BRAKE");
                stringList.Add("ROLLERANGLE");
                break;
            case PartsType.midstay:
                stringList.Add("DOWNFORCE");
                stringList.Add("SIZE");
                break;
            case PartsType.rearstay:
                stringList.Add("DOWNFORCE");
                stringList.Add("SIZE");
                stringList.Add("BRAKE");
                break;
            case PartsType.roller:
				stringList.Add("TYPE");
                stringList.Add("SIZE");
				stringList.Add("RESISTANCELESS");
				stringList.Add("STAB");
				break;
		}
		stringList.Add("WEIGHT");
		stringList.Add("new_parts");
		return stringList;
	}

	/// <summary>
	/// Compares two parts for ascending order under a filter key. Stat keys cast both parts to the
	/// subclass that holds the stat, so both must be of that type or the cast throws. Keys that
	/// branch by type look only at the first part's type and return 0 for other types. A null or
	/// unknown key compares by id.
	/// </summary>
	public static int ComparePartData(PartsData partDataX, PartsData partDataY, string _otherFilter)
    {
        if (_otherFilter != null)
        {
            switch (_otherFilter)
            {
                // level, type and rare break ties by partsId so the order stays stable between
                // parts with equal values.
                case "level":
                    if (partDataX.level == partDataY.level)
                    {
                        return partDataX.partsId.CompareTo(partDataY.partsId);
                    }
                    return partDataX.level.CompareTo(partDataY.level);
                case "type":
                    if (partDataX.type == partDataY.type)
                    {
                        return partDataX.partsId.CompareTo(partDataY.partsId);
                    }
                    return partDataX.type.CompareTo(partDataY.type);
                case "rare":
                    if (partDataX.grade == partDataY.grade)
                    {
                        return partDataX.partsId.CompareTo(partDataY.partsId);
                    }
                    return partDataX.grade.CompareTo(partDataY.grade);
                case "sys_id":
                    if (partDataX.partsId == partDataY.partsId)
                    {
                        return partDataX.level.CompareTo(partDataY.level);
                    }
                    return partDataX.partsId.CompareTo(partDataY.partsId);
                // A new part compares greater than a part that is not new, so in ascending order
                // new parts come last. When both or neither are new, partsId decides.
                case "new_parts":
                    if (GameLocalSaveManager.IsNewPart(partDataX.id) && !GameLocalSaveManager.IsNewPart(partDataY.id))
                    {
                        return 1;
                    }
                    else if (GameLocalSaveManager.IsNewPart(partDataY.id) && !GameLocalSaveManager.IsNewPart(partDataX.id))
                    {
                        return -1;
                    }
                    return partDataX.partsId.CompareTo(partDataY.partsId);
                case "WEIGHT":
                    return partDataX.weight.CompareTo(partDataY.weight);
                case "F_AREA":
                    return ((BodyData)partDataX).frontalArea.CompareTo(((BodyData)partDataY).frontalArea);
                case "AERO":
                    return ((BodyData)partDataX).shapeCoefficient.CompareTo(((BodyData)partDataY).shapeCoefficient);
                case "RESISTANCELESS":
                    switch (partDataX.type)
                    {
                        case PartsType.chassis:
                            return ((ChassisData)partDataX).resistanceless.CompareTo(((ChassisData)partDataY).resistanceless);
                        case PartsType.gearset:
                            return ((GearsetData)partDataX).resistanceless.CompareTo(((GearsetData)partDataY).resistanceless);
                        case PartsType.roller:
                            return ((RollerData)partDataX).resistanceless.CompareTo(((RollerData)partDataY).resistanceless);
                        default:
                            return 0;
                    }
                case "BRAKE":
                    switch (partDataX.type)
                    {
                        case PartsType.chassis:
                            return ((ChassisData)partDataX).brakeLevel.CompareTo(((ChassisData)partDataY).brakeLevel);
                        case PartsType.frontstay:
                            return ((FrontStayData)partDataX).brakeLevel.CompareTo(((FrontStayData)partDataY).brakeLevel);
                        case PartsType.rearstay:
                            return ((RearStayData)partDataX).brakeLevel.CompareTo(((RearStayData)partDataY).brakeLevel);
                        default:
                            return 0;
                    }
                case "ROLLERANGLE":
                    switch (partDataX.type)
                    {
                        case PartsType.chassis:
                            return ((ChassisData)partDataX).rollerAngle.CompareTo(((ChassisData)partDataY).rollerAngle);
                        case PartsType.frontstay:
                            return ((FrontStayData)partDataX).rollerAngle.CompareTo(((FrontStayData)partDataY).rollerAngle);
                        default:
                            return 0;
                    }
                case "MOTORCENTER":
                    return ((ChassisData)partDataX).motorPosition.CompareTo(((ChassisData)partDataY).motorPosition);
                case "DOUBLESHAFT":
                    switch (partDataX.type)
                    {
                        case PartsType.chassis:
                            return ((ChassisData)partDataX).doubleShaft.CompareTo(((ChassisData)partDataY).doubleShaft);
                        case PartsType.motor:
                            return ((MotorData)partDataX).doubleShaft.CompareTo(((MotorData)partDataY).doubleShaft);
                        case PartsType.gearset:
                            return ((GearsetData)partDataX).doubleShaft.CompareTo(((GearsetData)partDataY).doubleShaft);
                    }
                    return 0;
                case "REARBUMPER":
                    return ((ChassisData)partDataX).rearBumper.CompareTo(((ChassisData)partDataY).rearBumper);
                case "RPM":
                    return ((MotorData)partDataX).rpm.CompareTo(((MotorData)partDataY).rpm);
                case "TORQUE":
                    return ((MotorData)partDataX).torque.CompareTo(((MotorData)partDataY).torque);
                case "CURRENTSNSP":
                    return ((MotorData)partDataX).currentCnsp.CompareTo(((MotorData)partDataY).currentCnsp);
                case "RATIO":
                    return ((GearsetData)partDataX).ratio.CompareTo(((GearsetData)partDataY).ratio);
                case "RADIUS":
                    return ((WheelData)partDataX).radius.CompareTo(((WheelData)partDataY).radius);
                case "SIZE":
                    switch (partDataX.type)
                    {
                        case PartsType.wheel:
                            return ((WheelData)partDataX).size.CompareTo(((WheelData)partDataY).size);
                        case PartsType.frontstay:
                        case PartsType.midstay:
                        case PartsType.rearstay:
                            // All three stay types share StayData's size, so they are compared
                            // through the common class.
                            return ((StayData)partDataX).size.CompareTo(((StayData)partDataY).size);
                        case PartsType.roller:
                            return ((RollerData)partDataX).size.CompareTo(((RollerData)partDataY).size);
                        default:
                            return 0;
                    }
                case "THICKNESS":
                    return ((TireData)partDataX).thickness.CompareTo(((TireData)partDataY).thickness);
                case "RESISTANCE":
                    return ((TireData)partDataX).resistance.CompareTo(((TireData)partDataY).resistance);
                case "DOWNFORCE":
                    return ((StayData)partDataX).downForce.CompareTo(((StayData)partDataY).downForce);
				case "TYPE":
					return ((RollerData) partDataX).rollerType.CompareTo(((RollerData) partDataY).rollerType);
				case "STAB":
					return ((RollerData) partDataX).stabVal.CompareTo(((RollerData) partDataY).stabVal);
            }
        }
        return partDataX.id.CompareTo(partDataY.id);
    }


    #region abilityChart
    /// <summary>
    /// An empty string returns at once and leaves the curves unchanged. Otherwise the JSON keys
    /// must be "0", "1", ... in sequence, and each entry gives one threshold per ability. Entry i
    /// adds the key (threshold, i) to every curve, so reaching entry 2's speed value of, for
    /// example, 20 maps to grade 2.
    /// </summary>
    void SetupCarAbilityCurves(string abilityJsonData)
    {
        if (Util.IsNullOrEmpty(abilityJsonData))
        {
            return;
        }
        Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize(abilityJsonData);

        // 6 is the number of CarAbility members; each curve sits at its member's integer value.
        carAbilityCurves = new AnimationCurve[6];

        for (int i = 0; i < json.Keys.Count; i++)
        {
            Dictionary<string, object> data = (Dictionary<string, object>)json[i.ToString()];
            for(int j = 0; j < carAbilityCurves.Length; j++)
            {
                if(carAbilityCurves[j] == null)
                {
                    carAbilityCurves[j] = new AnimationCurve();
                }

                var enumData = (CarAbility)j;
                // The ability's name from Util.GetName is the field looked up in the entry, so
                // JSON field names must match the enum member names.
                carAbilityCurves[j].AddKey(Convert.ToInt32(data[Util.GetName(enumData)]), i);
            }
        
        }
    }

    /// <summary>
    /// Fills the curves from a hard-coded table of six thresholds per ability, mapping stat values
    /// to grades 0 to 5.
    /// </summary>
    public void SetupCarAbilityCurves()
    {
        carAbilityCurves = new AnimationCurve[6];

        for (int i = 0; i < carAbilityCurves.Length; i++)
        {
            if (carAbilityCurves[i] == null)
            {
                carAbilityCurves[i] = new AnimationCurve();
            }
        }

       carAbilityCurves[(int)CarAbility.Speed].AddKey(0, 0);
       carAbilityCurves[(int)CarAbility.Speed].AddKey(10, 1);
       carAbilityCurves[(int)CarAbility.Speed].AddKey(20, 2);
       carAbilityCurves[(int)CarAbility.Speed].AddKey(30, 3);
       carAbilityCurves[(int)CarAbility.Speed].AddKey(40, 4);
       carAbilityCurves[(int)CarAbility.Speed].AddKey(50, 5);

       
        carAbilityCurves[(int)CarAbility.Torque].AddKey(0, 0);
        carAbilityCurves[(int)CarAbility.Torque].AddKey(200, 1);
        carAbilityCurves[(int)CarAbility.Torque].AddKey(400, 2);
        carAbilityCurves[(int)CarAbility.Torque].AddKey(800, 3);
        carAbilityCurves[(int)CarAbility.Torque].AddKey(1600, 4);
        carAbilityCurves[(int)CarAbility.Torque].AddKey(3200, 5);


        // Weight runs in reverse: 600 gives grade 0 and 100 gives grade 5, so a lighter car grades
        // higher.
        carAbilityCurves[(int)CarAbility.Weight].AddKey(600, 0);
        carAbilityCurves[(int)CarAbility.Weight].AddKey(500, 1);
        carAbilityCurves[(int)CarAbility.Weight].AddKey(400, 2);
        carAbilityCurves[(int)CarAbility.Weight].AddKey(300, 3);
        carAbilityCurves[(int)CarAbility.Weight].AddKey(200, 4);
        carAbilityCurves[(int)CarAbility.Weight].AddKey(100, 5);

       
        carAbilityCurves[(int)CarAbility.AntiResiset].AddKey(0, 0);
        carAbilityCurves[(int)CarAbility.AntiResiset].AddKey(600, 1);
        carAbilityCurves[(int)CarAbility.AntiResiset].AddKey(1200, 2);
        carAbilityCurves[(int)CarAbility.AntiResiset].AddKey(1800, 3);
        carAbilityCurves[(int)CarAbility.AntiResiset].AddKey(2400, 4);
        carAbilityCurves[(int)CarAbility.AntiResiset].AddKey(3000, 5);


        carAbilityCurves[(int)CarAbility.Stability].AddKey(0, 0);
        carAbilityCurves[(int)CarAbility.Stability].AddKey(400, 1);
        carAbilityCurves[(int)CarAbility.Stability].AddKey(800, 2);
        carAbilityCurves[(int)CarAbility.Stability].AddKey(1200, 3);
        carAbilityCurves[(int)CarAbility.Stability].AddKey(1600, 4);
        carAbilityCurves[(int)CarAbility.Stability].AddKey(2400, 5);


        carAbilityCurves[(int)CarAbility.DownForce].AddKey(0, 0);
        carAbilityCurves[(int)CarAbility.DownForce].AddKey(1200, 1);
        carAbilityCurves[(int)CarAbility.DownForce].AddKey(2400, 2);
        carAbilityCurves[(int)CarAbility.DownForce].AddKey(3600, 3);
        carAbilityCurves[(int)CarAbility.DownForce].AddKey(4800, 4);
        carAbilityCurves[(int)CarAbility.DownForce].AddKey(6000, 5);
    }

    public enum CarAbility
    {
        Speed,
        Torque,
        Weight,
        AntiResiset,
        Stability,
        DownForce,
    }

    /// <summary>
    /// Beyond the first or last key, Evaluate returns the end key's grade, so values outside the
    /// table are clamped to that grade range.
    /// </summary>
    public float GetCarAbilityGrade(CarAbility ability, float value)
    {
        return carAbilityCurves[(int)ability].Evaluate(value);
    }

	#endregion
}
