using System.Collections.Generic;

/// <summary>
/// A car ready to race: its parts by mount point, its power-ups, and whether every part passed the
/// tamper check.
/// </summary>
public class RaceCarData
{
    public string id;
    public Dictionary<EditablePartTypeEnum, PartsData> partsDict;
    public HashSet<PowerupsTypeEnum> powerups;
    public bool real;
    public bool shadow;

    public string Name { get; set; }
}
