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
    /// Logs the data a named call got.
    /// </summary>
    public static void UpdateDictionary(string _name, Dictionary<string, object> _dict)
    {
        Debug.Log(_name + " " + MiniJSON.Json.Serialize(_dict));
    }
}
