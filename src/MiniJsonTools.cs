/*
 * Thin wrappers over MiniJSON. JsonToDictionary casts the parsed root, so JSON whose root is not
 * an object throws an invalid-cast exception.
 */
using System.Collections.Generic;

/// <summary>
/// JSON helpers over MiniJSON.
/// </summary>
public static class MiniJsonTools
{
    public static string ToJson(Dictionary<string, object> _data)
    {
        return MiniJSON.Json.Serialize(_data);
    }

    public static Dictionary<string, object> JsonToDictionary(string _json)
    {
        return (Dictionary<string, object>)MiniJSON.Json.Deserialize(_json);
    }
}
