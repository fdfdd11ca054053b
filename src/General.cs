using UnityEngine;

/// <summary>
/// The game's general scene helpers.
/// </summary>
public static class General
{
    /// <summary>
    /// Puts _to where _from is: the same parent, position, rotation and scale.
    /// </summary>
    public static void TransformCopy(Transform _from, Transform _to)
    {
        _to.SetParent(_from.parent, false);
        _to.localPosition = _from.localPosition;
        _to.localRotation = _from.localRotation;
        _to.localScale = _from.localScale;
    }
}
