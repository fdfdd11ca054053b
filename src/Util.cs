using System;
using System.Security.Cryptography;
using System.Text;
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

    /// <summary>
    /// The enum value of that name; with _undefinedIfUnknown an unknown name gives an undefined
    /// value (-1) instead of throwing.
    /// </summary>
    public static T ParseTo<T>(this string _value, bool _undefinedIfUnknown = false) where T : struct
    {
        T result;
        if (Enum.TryParse<T>(_value, out result) && (!_undefinedIfUnknown || Enum.IsDefined(typeof(T), result)))
        {
            return result;
        }
        if (_undefinedIfUnknown)
        {
            return (T)Enum.ToObject(typeof(T), -1);
        }
        throw new ArgumentException(typeof(T).Name + " has no value " + _value);
    }

    public static string GetName(this Enum _value)
    {
        return Enum.GetName(_value.GetType(), _value);
    }

    public static bool IsNullOrEmpty(string _value)
    {
        return string.IsNullOrEmpty(_value);
    }

    /// <summary>
    /// 0xRRGGBB as an opaque colour.
    /// </summary>
    public static Color IntToColor(int _rgb)
    {
        return new Color(((_rgb >> 16) & 0xFF) / 255f, ((_rgb >> 8) & 0xFF) / 255f, (_rgb & 0xFF) / 255f, 1f);
    }

    public static float[] StringToFloatArray(string _value, char _separator)
    {
        return Array.ConvertAll(_value.Split(_separator), s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The MD5 hash of the text's UTF-8 bytes, in lower-case hex.
    /// </summary>
    public static string Md5Sum(string _value)
    {
        using (MD5 md5 = MD5.Create())
        {
            return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(_value))).Replace("-", string.Empty).ToLowerInvariant();
        }
    }
}
