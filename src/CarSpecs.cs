/// <summary>
/// A car's specs as the car detail shows them: its total weight and its motor's top rpm and
/// torque.
/// </summary>
public class CarSpecs
{
    public float Weight;
    public float Rpm;
    public float Torque;

    public CarSpecs(RaceCarData _car)
    {
        foreach (PartsData part in _car.partsDict.Values)
        {
            this.Weight += part.weight;
        }
        PartsData motor;
        if (_car.partsDict.TryGetValue(EditablePartTypeEnum.motor, out motor))
        {
            this.Rpm = ((MotorData)motor).rpm;
            this.Torque = ((MotorData)motor).torque;
        }
    }
}
