/// <summary>
/// Helpers over arrays of strings.
/// </summary>
public static class StringCollection
{
    public static bool IsStringElement(string[] _collection, string _value)
    {
        return _collection != null && System.Array.IndexOf(_collection, _value) >= 0;
    }
}
