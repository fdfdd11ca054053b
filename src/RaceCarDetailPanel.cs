/// <summary>
/// The detail of a race car: the car select detail panel (name and specs, touch plane drags and
/// taps passed on), under the name the garage's car detail builds on.
/// </summary>
public class RaceCarDetailPanel : CarSelectDetailPanel
{
}
