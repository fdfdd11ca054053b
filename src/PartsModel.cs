/*
 * Builds typed part records from two dictionaries: the player's owned-item entry (playerData) and
 * the part's static definition (partsDict). The base PartsData constructor reads the identity,
 * model, car link, mod slots, grade and weight. The level-aware overload then adds level,
 * experience, fodder, sell and fragment values. Each subclass derives its stats as a base value
 * plus a level-scaled share of an "...Adj" amount, where progress t = (level-1)/(maxLevel-1) can
 * be remapped by an "EARLY" or "LATE" curve key. BatteryData alone is built from the definition
 * only.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Common fields shared by every part kind; subclasses add their own stats after the base
/// constructors have filled these.
/// </summary>
[Serializable]
public class PartsData
{
	/// <summary>
	/// The player's item instance id (playerData "itemId"), as distinct from partsId, which is the
	/// definition id (playerData "partId").
	/// </summary>
	public string id;
	public int grade;
	public float weight;
	public PartsType type;
	public string partsId;
	public string carId;
	public int level;
	public int currentExp;
	public int maxExp;
	public int maxLevel;
	/// <summary>
	/// Null when the definition has no slots; otherwise its length always equals the definition's
	/// slot count, not the player's slot list length.
	/// </summary>
	public ModSlotData[] modSlots;
	/// <summary>
	/// In the level-aware constructor this is the definition value multiplied by the current level.
	/// </summary>
	public int fodderExp;
	public int frag;
	public int sellPrice;

	/// <summary>
	/// Taken from the definition's "modelId" when present, else the same as partsId.
	/// </summary>
	public string resId;
	public string modMatId;	


	/// <summary>
	/// Defaults used when a subclass builds without dictionaries (BatteryData does this
	/// implicitly). Here carId is an empty string, whereas the dictionary constructor sets null
	/// when the player entry has no car; sellPrice and frag stay 0.
	/// </summary>
	public PartsData()
	{
		id = string.Empty;
		grade = 1;
		weight = 0;
		type = PartsType.body;
		partsId = string.Empty;
		carId = string.Empty;
		level = 1;
		currentExp = 0;
		maxExp = 0;
		maxLevel = 1;
		modSlots = null;
		fodderExp = 0;
		resId = string.Empty;
		modMatId = string.Empty;
	}

	/// <summary>
	/// The dictionary constructor runs first, then level and experience are overwritten. Example:
	/// definition fodderExp 10 at level 3 gives fodderExp 30. Missing "fodderExp", "sell" or "frag"
	/// keys throw KeyNotFoundException.
	/// </summary>
	public PartsData(int pLv, int pExp, int pMaxExp,  Dictionary<string,object> playerData, Dictionary<string, object> partsDict) : this(playerData, partsDict)
	{
		level = pLv;
		currentExp = pExp;
		maxExp = pMaxExp;
		fodderExp = Convert.ToInt32(partsDict["fodderExp"]) * level;

		sellPrice = Convert.ToInt32(partsDict["sell"]);
		frag = Convert.ToInt32(partsDict["frag"]);
	}

	/// <summary>
	/// Requires "itemId" and "partId" in playerData and "maxLevel", "grade", "weight" and
	/// "decomp_mat1" in partsDict, or a KeyNotFoundException is thrown. Level and experience keep
	/// their field defaults here unless the overload sets them.
	/// </summary>
	public PartsData(Dictionary<string,object> playerData, Dictionary<string,object> partsDict)
	{
		id = (string) playerData["itemId"];
		partsId = (string) playerData["partId"];
		if(partsDict.ContainsKey("modelId"))
		{
			resId = (string) partsDict["modelId"];
		} else
		{
			resId = partsId;
		}

		if(playerData.ContainsKey("carId"))
		{
			carId = (string) playerData["carId"];
		} else
		{
			carId = null;
		}

		// A missing "slot" key only logs and leaves the count at 0, so modSlots becomes null.
		int slotCount = 0;

		if(partsDict.ContainsKey("slot"))
		{
			slotCount = Convert.ToInt32(partsDict["slot"]);
		} else
		{
			RalmeroDebug.Log("PartsData: " + partsId + " !ContainsKey slot");
		}

		if(slotCount > 0)
		{
			// When the definition has slots, playerData must carry a "slot" list. Example: a slot
			// count of 3 with one player entry parses slot 0, and slots 1 and 2 become empty
			// placeholders. Player entries beyond the count are ignored.
			var slot = (List<object>) playerData["slot"];
			modSlots = new ModSlotData[slotCount];
			for(int i=0; i<slotCount; i++)
			{
				if(i < slot.Count)
				{
					modSlots[i] = CreateModData((Dictionary<string,object>) slot[i]);
									
				} else
				{
					// A placeholder slot is type none, subType "NONE" and count 0, with no
					// attributes.
					modSlots[i] = new ModSlotData();
					modSlots[i].type = ModSlotType.none;
					modSlots[i].subType = "NONE";
					modSlots[i].count = 0;
				}
				
			}
		} else
		{
			modSlots = null;
		}
		
		maxLevel = Convert.ToInt32(partsDict["maxLevel"]);
		grade = Convert.ToInt32(partsDict["grade"]);
		// Goes through Convert.ToInt32, so a fractional definition weight is rounded to a whole
		// number before being stored in the float field. Subclasses later add their level
		// adjustment on top.
		weight = Convert.ToInt32(partsDict["weight"]);

		modMatId = (string)partsDict["decomp_mat1"];
	}

	/// <summary>
	/// Turns one player slot entry into a ModSlotData. A "NONE" subType leaves value at 0 and
	/// attributes null. If PartsDataManager has no mod definition for the subType, the slot keeps
	/// its value but has no attributes.
	/// </summary>
	private ModSlotData CreateModData(Dictionary<string,object> slotDict)
	{
		ModSlotData slot = new ModSlotData();
		slot.type = Util.ParseTo<ModSlotType>((string) slotDict["type"]);
		
		slot.count = Convert.ToInt32 (slotDict["count"]);
		slot.subType = (string) slotDict["subType"];
		if(slot.subType != "NONE")
		{
			slot.value = Convert.ToSingle(slotDict["value"]);
			var modData = GameDataManager.PartsDataManager.GetModData(slot.subType);
			if(modData == null)
				return slot;
			var modAtts = (List<object>) modData["modAttribute"];
			slot.attributes = new ModAttributeData[modAtts.Count];
			for(int i = 0; i< modAtts.Count; i++)
			{
				ModAttributeData att = new ModAttributeData();
				var attDict = (Dictionary<string,object>) modAtts[i];
				att.type = Util.ParseTo<ModAttributeType>((string)attDict["attribute"]);
				att.valueType = Util.ParseTo<ValueType>((string)attDict["valueType"]);

				float val = 0;
				// A slot value above 1 takes the attribute's fixed "procVal". Otherwise the value
				// acts as a 0..1 fraction between minVal and maxVal. Example: min 10, max 20 and
				// value 0.25 give 12.5. Mathf.Lerp clamps its fraction, so a negative value yields
				// minVal.
				if(slot.value > 1)
				{
					val = Convert.ToInt32(attDict["procVal"]);
				} else
				{
					// Min and max pass through Convert.ToInt32 before interpolation, so fractional
					// bounds are rounded first.
					float min = Convert.ToInt32(attDict["minVal"]);
					float max = Convert.ToInt32(attDict["maxVal"]);
					val = Mathf.Lerp(min, max, slot.value);
				}

				att.value = val;

				slot.attributes[i] = att;
			} 


			
		}
		return slot;
	}
}

/// <summary>
/// Body part. Its colour and sticker prefer the player's customisation over the definition's
/// defaults.
/// </summary>
[Serializable]
public class BodyData : PartsData
{
	public Color color;
	public string sticker;
	public float frontalArea; //전면 투영 면적
	public float shapeCoefficient; //형상계수

	public BodyData(int pLv, int pExp, int pMaxExp, Dictionary<string,object> playerData, Dictionary<string,object> partsDict) : base (pLv, pExp, pMaxExp, playerData, partsDict)
	{
		type = PartsType.body;
		int weightAdj = Convert.ToInt32(partsDict["weightAdj"]);

		// The definition "color" key is always read, even when the player entry overrides it, so
		// the key must exist.
		int color1 = Convert.ToInt32(partsDict["color"]);
		if(playerData.ContainsKey("color"))
		{
			color1 = Convert.ToInt32(playerData["color"]);
		}

		color = Util.IntToColor(color1);

		if(playerData.ContainsKey("sticker"))
		{
			sticker = (string) playerData["sticker"];
		} else
		{
			// Used only when the player has no sticker; the definition must then contain
			// "sticker".
			sticker = (string) partsDict["sticker"];
		}

		// Normalised level progress. Example: level 5 of maxLevel 9 gives t = 4/8 = 0.5. When
		// maxLevel is 1 or less, t stays 0, which avoids dividing by zero and applies no
		// adjustment.
		float t = 0f;

		if(maxLevel > 1)
		{
			t = (float)(level-1) / (float)(maxLevel-1);
		}
		
		if(partsDict.ContainsKey("weightCurve"))
		{
			var weightCurve = (string) partsDict["weightCurve"];
			// "EARLY" remaps t with Easing.EaseOut, "LATE" with Easing.EaseIn; any other string,
			// or a missing key, keeps t linear.
			switch (weightCurve) 
			{
				case "EARLY":
					t = Easing.EaseOut(t, EasingType.Sine);
					break;
				case "LATE":
					t = Easing.EaseIn(t, EasingType.Sine);
					break;
			}
		}

		// Lerp from 0 adds weightAdj scaled by t. Example: base weight 20, weightAdj 10 and linear
		// t 0.5 give a weight of 25.
		weight += Mathf.Lerp(0f, weightAdj, t);

		// Both aerodynamic values stay 0 when their keys are absent.
		if(partsDict.ContainsKey("frontalArea"))
		{
			frontalArea = Convert.ToSingle(partsDict["frontalArea"]);
		}
		if(partsDict.ContainsKey("shapeCoefficient"))
		{
			shapeCoefficient = Convert.ToSingle(partsDict["shapeCoefficient"]);
		}

	}
}

/// <summary>
/// Chassis part. Unlike most other parts, its "weightCurve" and "resistancelessCurve" keys are
/// required, since they are read without a ContainsKey check.
/// </summary>
[Serializable]
public class ChassisData : PartsData
{
	public float resistanceless;
	public bool rearBumper;
	public bool doubleShaft;
	public PartPosition motorPosition;
	public float brakeLevel;
	public float rollerAngle;


	public ChassisData(int pLv, int pExp, int pMaxExp, Dictionary<string,object> playerData, Dictionary<string,object> partsDict) : base (pLv, pExp, pMaxExp, playerData, partsDict)
	{
		type = PartsType.chassis;

		float t = 0f;

		if(maxLevel > 1)
		{
			t = (float)(level-1) / (float)(maxLevel-1);
		}

		// Each stat starts its own curve from the linear t; t1 holds the remapped copy, so t
		// itself is never altered.
		var t1 = t;

		var weightCurve = (string) partsDict["weightCurve"];
		switch (weightCurve) 
		{
			case "EARLY":
				t1 = Easing.EaseOut(t, EasingType.Sine);
				break;
			case "LATE":
				t1 = Easing.EaseIn(t, EasingType.Sine);
				break;
		}

		var weightAdj = Convert.ToSingle(partsDict["weightAdj"]);
		weight += Mathf.Lerp(0f, weightAdj, t1);

		// Reset so the weight curve's remapping does not carry over into the resistanceless curve.
		t1 = t;

		var resistancelessCurve = (string) partsDict["resistancelessCurve"];
		switch (resistancelessCurve) 
		{
			case "EARLY":
				t1 = Easing.EaseOut(t, EasingType.Sine);
				break;
			case "LATE":
				t1 = Easing.EaseIn(t, EasingType.Sine);
				break;
		}

		// The base value is rounded through Convert.ToInt32 before the fractional adjustment is
		// added.
		resistanceless = Convert.ToInt32(partsDict["resistanceless"]);
		var resistancelessAdj = Convert.ToSingle(partsDict["resistancelessAdj"]);
		resistanceless += Mathf.Lerp(0f, resistancelessAdj, t1);

		rearBumper = (bool) partsDict["rearBumper"];
		motorPosition = Util.ParseTo<PartPosition>((string) partsDict["centerWeight"]);

		// doubleShaft becomes true only for the C motor position; every other position leaves the
		// field's default of false.
		if(motorPosition == PartPosition.C)
		{
			doubleShaft = true;
		}

		brakeLevel = Convert.ToSingle(partsDict["brakeLevel"]);
		rollerAngle = Convert.ToSingle(partsDict["rollerAngle"]);
	}
}

/// <summary>
/// Motor part. Every stat (weight, rpm, torque, consumption) has its own optional curve key, and
/// each starts again from the linear t.
/// </summary>
[Serializable]
public class MotorData : PartsData
{
	public float rpm; //최대 rpm
	public float torque;
	public int engType; // 0 motor 1 engine
	public float currentCnsp;
	public bool doubleShaft;

	public MotorData(int pLv, int pExp, int pMaxExp, Dictionary<string,object> playerData, Dictionary<string,object> partsDict) : base (pLv, pExp, pMaxExp, playerData, partsDict)
	{
		type = PartsType.motor;

		float t = 0f;

		if(maxLevel > 1)
		{
			t = (float)(level-1) / (float)(maxLevel-1);
		}

		// A missing "engType" falls back to 0.
		if(partsDict.ContainsKey("engType"))
		{
			engType = Convert.ToInt32(partsDict["engType"]);
		} else
		{
			engType = 0;
		}

		var t1 = t;
		if(partsDict.ContainsKey("weightCurve"))
		{
			var weightCurve = (string) partsDict["weightCurve"];		
			switch (weightCurve) 
			{
				case "EARLY":
					t1 = Easing.EaseOut(t, EasingType.Sine);
					break;
				case "LATE":
					t1 = Easing.EaseIn(t, EasingType.Sine);
					break;
			}
		}

		var weightAdj = Convert.ToSingle(partsDict["weightAdj"]);
		weight += Mathf.Lerp(0f, weightAdj, t1);

		 // Reset before the rpm curve; the same pattern repeats before torque and consumption.
		 t1 = t;

		if(partsDict.ContainsKey("rpmCurve"))
		{
			var rpmCurve = (string) partsDict["rpmCurve"];
			switch (rpmCurve) 
			{
				case "EARLY":
					t1 = Easing.EaseOut(t, EasingType.Sine);
					break;
				case "LATE":
					t1 = Easing.EaseIn(t, EasingType.Sine);
					break;
			}
		}


		rpm = Convert.ToSingle(partsDict["rpm"]);
		var rpmAdj = Convert.ToSingle(partsDict["rpmAdj"]);
		rpm += Mathf.Lerp(0f, rpmAdj, t1);

		 t1 = t;
		if(partsDict.ContainsKey("torqueCurve"))
		{
			var torqueCurve = (string) partsDict["torqueCurve"];
			switch (torqueCurve) 
			{
				case "EARLY":
					t1 = Easing.EaseOut(t, EasingType.Sine);
					break;
				case "LATE":
					t1 = Easing.EaseIn(t, EasingType.Sine);
					break;
			}
		}

		torque = Convert.ToSingle(partsDict["torque"]);
		var torqueAdj = Convert.ToSingle(partsDict["torqueAdj"]);
		torque += Mathf.Lerp(0f, torqueAdj, t1);

		 t1 = t;
		if(partsDict.ContainsKey("curCnspCurve"))
		{
			var curCnspCurve = (string) partsDict["curCnspCurve"];
			switch (curCnspCurve) 
			{
				case "EARLY":
					t1 = Easing.EaseOut(t, EasingType.Sine);
					break;
				case "LATE":
					t1 = Easing.EaseIn(t, EasingType.Sine);
					break;
			}
		}

		// Consumption uses the same base plus scaled-adjustment rule as rpm and torque.
		currentCnsp = Convert.ToSingle(partsDict["curCnsp"]);
		var curCnspAdj = Convert.ToSingle(partsDict["curCnspAdj"]);
		currentCnsp += Mathf.Lerp(0f, curCnspAdj, t1);

		// Read directly from the definition as a boxed bool, so the key must exist and hold a
		// bool.
		doubleShaft = (bool) partsDict["doubleShaft"];
	}
}

/// <summary>
/// Gearset part. Only resistanceless scales with level; ratio and doubleShaft are copied straight
/// from the definition.
/// </summary>
[Serializable]
public class GearsetData : PartsData
{
	public float ratio;
	public float resistanceless;
	public bool doubleShaft;
	public GearsetData(int pLv, int pExp, int pMaxExp, Dictionary<string,object> playerData, Dictionary<string,object> partsDict) : base (pLv, pExp, pMaxExp, playerData, partsDict)
	{
		type = PartsType.gearset;

		float t = 0f;

		if(maxLevel > 1)
		{
			t = (float)(level-1) / (float)(maxLevel-1);
		}

		var t1 = t;
		if(partsDict.ContainsKey("resistancelessCurve"))
		{
			var resistancelessCurve = (string) partsDict["resistancelessCurve"];
			switch (resistancelessCurve) 
			{
				case "EARLY":
					t1 = Easing.EaseOut(t, EasingType.Sine);
					break;
				case "LATE":
					t1 = Easing.EaseIn(t, EasingType.Sine);
					break;
			}
		}

		// The resistanceless value follows the same rounding and adjustment pattern as the chassis
		// and roller parts.
		resistanceless = Convert.ToInt32(partsDict["resistanceless"]);
		var resistancelessAdj = Convert.ToSingle(partsDict["resistancelessAdj"]);
		resistanceless += Mathf.Lerp(0f, resistancelessAdj, t1);


		ratio = Convert.ToSingle(partsDict["ratio"]);
		doubleShaft = (bool) partsDict["doubleShaft"];
	}
}

/// <summary>
/// Wheel part. Only weight scales with level; radius and size are fixed by the definition.
/// </summary>
[Serializable]
public class WheelData : PartsData
{
	public float radius;
	public SizeType size;
	public WheelData(int pLv, int pExp, int pMaxExp, Dictionary<string,object> playerData, Dictionary<string,object> partsDict) : base (pLv, pExp, pMaxExp, playerData, partsDict)
	{
		type = PartsType.wheel;
		
		float t = 0f;

		if(maxLevel > 1)
		{
			t = (float)(level-1) / (float)(maxLevel-1);
		}

		var t1 = t;

		if(partsDict.ContainsKey("weightCurve"))
		{
			var weightCurve = (string) partsDict["weightCurve"];
			switch (weightCurve) 
			{
				case "EARLY":
					t1 = Easing.EaseOut(t, EasingType.Sine);
					break;
				case "LATE":
					t1 = Easing.EaseIn(t, EasingType.Sine);
					break;
			}
		}

		var weightAdj = Convert.ToSingle(partsDict["weightAdj"]);
		weight += Mathf.Lerp(0f, weightAdj, t1);

		radius = Convert.ToSingle(partsDict["radius"]);

		// "size" must be present and parse as a SizeType.
		size = Util.ParseTo<SizeType>((string) partsDict["size"]);

	}
}

/// <summary>
/// Tire part. Resistance and thickness each scale with level using their own optional curve.
/// </summary>
[Serializable]
public class TireData : PartsData
{
	public float thickness;
	public float resistance;
	public TireData (int pLv, int pExp, int pMaxExp, Dictionary<string,object> playerData, Dictionary<string,object> partsDict) : base (pLv, pExp, pMaxExp, playerData, partsDict)
	{
		type = PartsType.tire;

		float t = 0f;

		if(maxLevel > 1)
		{
			t = (float)(level-1) / (float)(maxLevel-1);
		}

		var t1 = t;

		if(partsDict.ContainsKey("resistanceCurve"))
		{
			var resistanceCurve = (string) partsDict["resistanceCurve"];
			switch (resistanceCurve) 
			{
				case "EARLY":
					t1 = Easing.EaseOut(t, EasingType.Sine);
					break;
				case "LATE":
					t1 = Easing.EaseIn(t, EasingType.Sine);
					break;
			}
		}

		// The base value is rounded through Convert.ToInt32, then the level adjustment is added.
		resistance = Convert.ToInt32(partsDict["resistance"]);
		var resistanceAdj = Convert.ToSingle(partsDict["resistanceAdj"]);
		resistance += Mathf.Lerp(0f, resistanceAdj, t1);


		// Reset so the resistance curve does not affect the thickness curve.
		t1 = t;

		if(partsDict.ContainsKey("thicknessCurve"))
		{
			var thicknesseCurve = (string) partsDict["thicknessCurve"];
			switch (thicknesseCurve) 
			{
				case "EARLY":
					t1 = Easing.EaseOut(t, EasingType.Sine);
					break;
				case "LATE":
					t1 = Easing.EaseIn(t, EasingType.Sine);
					break;
			}
		}

		thickness = Convert.ToInt32(partsDict["thickness"]);
		var thicknessAdj = Convert.ToSingle(partsDict["thicknessAdj"]);
		thickness += Mathf.Lerp(0f, thicknessAdj, t1);
	}
}

/// <summary>
/// Shared base for the front, mid and rear stays. It does not set type itself; each derived
/// constructor does that after this one runs.
/// </summary>
[Serializable]
public class StayData : PartsData
{
	public float downForce;
	/// <summary>
	/// Kept as S when the definition has no "size" key.
	/// </summary>
	public SizeType size = SizeType.S;

	public StayData(int pLv, int pExp, int pMaxExp, Dictionary<string,object> playerData, Dictionary<string,object> partsDict) : base (pLv, pExp, pMaxExp, playerData, partsDict)
	{

		float t = 0f;

		if(maxLevel > 1)
		{
			t = (float)(level-1) / (float)(maxLevel-1);
		}

		var t1 = t;
		if(partsDict.ContainsKey("weightCurve"))
		{
			var weightCurve = (string) partsDict["weightCurve"];
			switch (weightCurve) 
			{
				case "EARLY":
					t1 = Easing.EaseOut(t, EasingType.Sine);
					break;
				case "LATE":
					t1 = Easing.EaseIn(t, EasingType.Sine);
					break;
			}
		}

		var weightAdj = Convert.ToSingle(partsDict["weightAdj"]);
		weight += Mathf.Lerp(0f, weightAdj, t1);


		if(partsDict.ContainsKey("size"))
		{
			size = Util.ParseTo<SizeType>((string) partsDict["size"]);
		}

		// downForce stays 0 when absent.
		if(partsDict.ContainsKey("downForce"))
		{
			downForce = Convert.ToSingle(partsDict["downForce"]);
		}
	}
}

/// <summary>
/// Front stay. Brake level and roller angle are optional and default to 0.
/// </summary>
[Serializable]
public class FrontStayData : StayData
{
	public float brakeLevel;
	public float rollerAngle;

	public FrontStayData(int pLv, int pExp, int pMaxExp, Dictionary<string,object> playerData, Dictionary<string,object> partsDict) : base (pLv, pExp, pMaxExp, playerData, partsDict)
	{
		type = PartsType.frontstay;


		if(partsDict.ContainsKey("brakeLevel"))
		{
			brakeLevel = Convert.ToSingle(partsDict["brakeLevel"]);
		}

		if(partsDict.ContainsKey("rollerAngle"))
		{
			rollerAngle = Convert.ToSingle(partsDict["rollerAngle"]);
		}

	}
}

/// <summary>
/// Middle stay. It adds nothing beyond StayData except its type.
/// </summary>
[Serializable]
public class MidStayData : StayData
{
	public MidStayData(int pLv, int pExp, int pMaxExp, Dictionary<string,object> playerData, Dictionary<string,object> partsDict) : base (pLv, pExp, pMaxExp, playerData, partsDict)
	{
		type = PartsType.midstay;
	}
}

/// <summary>
/// Rear stay. Brake level is optional (default 0), and roller height falls back to MIDDLE when the
/// definition omits it.
/// </summary>
[Serializable]
public class RearStayData : StayData
{
	public float brakeLevel;
	public RollerHeight rollerHeight;

	public RearStayData(int pLv, int pExp, int pMaxExp, Dictionary<string,object> playerData, Dictionary<string,object> partsDict) : base (pLv, pExp, pMaxExp, playerData, partsDict)
	{
		type = PartsType.rearstay;


		if(partsDict.ContainsKey("brakeLevel"))
		{
			brakeLevel = Convert.ToSingle(partsDict["brakeLevel"]);
		}

		if(partsDict.ContainsKey("rollerHeight"))
		{
			rollerHeight = Util.ParseTo<RollerHeight>((string) partsDict["rollerHeight"]);
		} else
		{
			rollerHeight = RollerHeight.MIDDLE;
		}
	}
}

[Serializable]
public class RollerData : PartsData
{
	public SizeType size;
	public float resistanceless;
	public float stabVal; 

	public RollerType rollerType;
	/// <summary>
	/// Derived from the roller type's numeric value: below 3 gives LOW, exactly 3 gives MIDDLE, and
	/// above 3 gives HIGH. Example: a rollerType stored as 4 reports HIGH.
	/// </summary>
	public RollerHeight RollerHeight
	{
		get
		{
			var type = (int) rollerType;

			if(type < 3)
				return RollerHeight.LOW;
			else if(type == 3)
				return RollerHeight.MIDDLE;
			else
				return RollerHeight.HIGH;

		}
	}

	/// <summary>
	/// Roller part. Resistanceless and stabVal each scale with level using their own optional
	/// curve.
	/// </summary>
	public RollerData(int pLv, int pExp, int pMaxExp, Dictionary<string,object> playerData, Dictionary<string,object> partsDict) : base (pLv, pExp, pMaxExp, playerData, partsDict)
	{
		type = PartsType.roller;
		float t = 0f;

		if(maxLevel > 1)
		{
			t = (float)(level-1) / (float)(maxLevel-1);
		}

		var t1 = t;

		if(partsDict.ContainsKey("resistancelessCurve"))
		{
			var resistancelessCurve = (string) partsDict["resistancelessCurve"];
			switch (resistancelessCurve) 
			{
				case "EARLY":
					t1 = Easing.EaseOut(t, EasingType.Sine);
					break;
				case "LATE":
					t1 = Easing.EaseIn(t, EasingType.Sine);
					break;
			}
		}
	
		resistanceless = Convert.ToInt32(partsDict["resistanceless"]);
		var resistancelessAdj = Convert.ToSingle(partsDict["resistancelessAdj"]);
		resistanceless += Mathf.Lerp(0f, resistancelessAdj, t1);

		t1 = t;

		if(partsDict.ContainsKey("stabValCurve"))
		{
			var stabValCurve = (string) partsDict["stabValCurve"];
			switch (stabValCurve) 
			{
				case "EARLY":
					t1 = Easing.EaseOut(t, EasingType.Sine);
					break;
				case "LATE":
					t1 = Easing.EaseIn(t, EasingType.Sine);
					break;
			}
		}
	
		stabVal = Convert.ToInt32(partsDict["stabVal"]);
		var stabValAdj = Convert.ToSingle(partsDict["stabValAdj"]);
		stabVal += Mathf.Lerp(0f, stabValAdj, t1);


		size = Util.ParseTo<SizeType>((string) partsDict["size"]);
		// Stored as a raw integer cast, which the RollerHeight property then reads.
		rollerType = (RollerType) Convert.ToInt32(partsDict["rollerType"]);
	}
}

[Serializable]
public class BatteryData : PartsData
{
	public int capacity;
	public float[] voltage;
	public float[] performance;

	/// <summary>
	/// Uses the parameterless base constructor implicitly, so level, grade and maxLevel stay 1, id
	/// stays empty and no player data or level scaling is involved. Voltage and performance are
	/// parsed from comma-separated strings.
	/// </summary>
	public BatteryData(Dictionary<string,object> partsDict)
	{
		type = PartsType.battery;
		partsId = (string) partsDict["id"];
		weight = Convert.ToInt32(partsDict["weight"]);
		capacity = Convert.ToInt32(partsDict["capacity"]);
		voltage = Util.StringToFloatArray((string)partsDict["voltage"], ',');
		performance = Util.StringToFloatArray((string)partsDict["performance"], ',');
	}
}
