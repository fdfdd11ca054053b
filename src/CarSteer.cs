/// <summary>
/// The car's driving; its grades rate a move, such as the launch at the start (RaceManager grades
/// the reaction time).
/// </summary>
public class CarSteer
{
	public enum SteerGrade
	{
		PERFECT,
		GOOD,
		NORMAL,
		FAIL
	}
}
