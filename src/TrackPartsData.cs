using UnityEngine;

/// <summary>
/// The kinds of track piece, in the order of the minimap's sprite array.
/// </summary>
public enum TrackPartsType
{
    Straight,
    Corner
}

/// <summary>
/// One piece of a track as laid out in the track's world: kind, position and rotation.
/// </summary>
[System.Serializable]
public class TrackPartsData
{
    public TrackPartsType type;
    public Vector3 position;
    public Vector3 eulerAngles;
}
