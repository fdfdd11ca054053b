using UnityEngine;

/// <summary>
/// The game's general helpers.
/// </summary>
public static class Util
{
    /// <summary>
    /// "x,y", as positions are sent to the server.
    /// </summary>
    public static string Vector2ToString(Vector2 _vec)
    {
        return _vec.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + _vec.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public static bool IsNullOrEmpty(string _str)
    {
        return string.IsNullOrEmpty(_str);
    }
}
