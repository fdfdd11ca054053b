using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's debug log; UpdateDictionary and UpdateList keep the last dictionary or list under
/// each name, to look at.
/// </summary>
public static class RalmeroDebug
{
    public static readonly Dictionary<string, Dictionary<string, object>> Dictionaries = new Dictionary<string, Dictionary<string, object>>();
    public static readonly Dictionary<string, List<object>> Lists = new Dictionary<string, List<object>>();

    public static void Log(string _message)
    {
        Debug.Log(_message);
    }

    public static void UpdateDictionary(string _name, Dictionary<string, object> _data)
    {
        Dictionaries[_name] = _data;
    }

    public static void UpdateList(string _name, List<object> _list)
    {
        Lists[_name] = _list;
    }
}
