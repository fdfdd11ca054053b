using System.Collections.Generic;

/// <summary>
/// JSON helpers over MiniJSON.
/// </summary>
public static class MiniJsonTools
{
    public static Dictionary<string, object> JsonToDictionary(string _json)
    {
        return (Dictionary<string, object>)MiniJSON.Json.Deserialize(_json);
    }
}
