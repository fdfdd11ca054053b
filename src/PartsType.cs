/// <summary>
/// A part's kind. The names are the keys of the parts table and, lower-cased, a player part's
/// "partType"; the order is the "type" sort order.
/// </summary>
public enum PartsType
{
    body,
    chassis,
    motor,
    gearset,
    wheel,
    tire,
    battery,
    frontstay,
    midstay,
    rearstay,
    roller,
    SKIN
}
