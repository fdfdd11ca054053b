using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's debug log.
/// </summary>
public static class RalmeroDebug
{
    public static void Log(string _message)
    {
        Debug.Log(_message);
    }

    /// <summary>
    /// The last data each named call got, for inspection.
    /// </summary>
    public static readonly Dictionary<string, Dictionary<string, object>> Dictionaries = new Dictionary<string, Dictionary<string, object>>();

    public static void UpdateDictionary(string _name, Dictionary<string, object> _dict)
    {
        Dictionaries[_name] = _dict;
        Debug.Log(_name + " " + MiniJSON.Json.Serialize(_dict));
    }
}
