/// <summary>
/// The mount points of a car, as its data names them. The type select panel lists them by index,
/// all but the battery, so the battery stays last.
/// </summary>
public enum EditablePartTypeEnum
{
    body,
    chassis,
    motor,
    gearset,
    wheel,
    tire,
    frontstay,
    midstay,
    rearstay,
    frontroller,
    midroller,
    rearroller,
    battery
}
