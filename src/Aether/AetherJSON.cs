namespace Aether.AetherJSON
{
    /// <summary>
    /// The SDK's JSON reader and writer. It has MiniJSON's contract (objects as
    /// Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, numbers as long or double, null on bad
    /// input) and hands on to it.
    /// </summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return global::MiniJSON.Json.Deserialize(json);
        }

        public static string Serialize(object obj)
        {
            return global::MiniJSON.Json.Serialize(obj);
        }
    }
}
