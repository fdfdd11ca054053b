/// <summary>
/// The power-ups a car carries into a race (its data's "powerups" names).
/// </summary>
public enum PowerupsTypeEnum
{
    boost,
    brake,
    shield
}
