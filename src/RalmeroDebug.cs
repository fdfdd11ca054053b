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
}
