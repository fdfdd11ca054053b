/// <summary>
/// Type tests for values read from JSON, where whole numbers may arrive as int or long and
/// fractions as float, double or decimal.
/// </summary>
public static class ClassExtensions
{
    public static bool IsInt(object _value)
    {
        return _value is int || _value is short || _value is byte || _value is sbyte || _value is ushort;
    }

    public static bool IsLong(object _value)
    {
        return _value is long || _value is uint || _value is ulong;
    }

    public static bool IsDecimal(object _value)
    {
        return _value is float || _value is double || _value is decimal;
    }

    public static bool IsBool(object _value)
    {
        return _value is bool;
    }

    public static bool IsNumber(object _value)
    {
        return IsInt(_value) || IsLong(_value) || IsDecimal(_value);
    }

    public static bool IsType<T>(this object _value)
    {
        return _value is T;
    }
}
