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
    /// Logs a list the game watches, under its name.
    /// </summary>
    public static void UpdateList(string _name, System.Collections.Generic.List<object> _list)
    {
        Debug.Log(_name + ": " + MiniJSON.Json.Serialize(_list));
    }
}
