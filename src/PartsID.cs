/// <summary>
/// The parts of a car model (ModelCar.GetPart).
/// </summary>
public enum PartsID
{
    Body
}
