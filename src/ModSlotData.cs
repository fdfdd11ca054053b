/// <summary>
/// What a mod slot boosts: speed, stability, or nothing yet.
/// </summary>
public enum ModSlotType
{
    none,
    spd,
    sta
}

public enum ModAttributeType
{
    none,
    spd,
    sta
}

/// <summary>
/// Whether an attribute's value is a flat amount or a percentage. Global, so that it is not
/// taken for System.ValueType.
/// </summary>
public enum ValueType
{
    flat,
    percent
}

[System.Serializable]
public class ModAttributeData
{
    public ModAttributeType type;
    public ValueType valueType;
    public float value;
}

/// <summary>
/// One mod slot of a part: its type, the installed mod (subType, "NONE" when empty) with its
/// strength and attributes.
/// </summary>
[System.Serializable]
public class ModSlotData
{
    public ModSlotType type;
    public string subType;
    public int count;
    public float value;
    public ModAttributeData[] attributes;
}
