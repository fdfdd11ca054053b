using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race's lap times (milliseconds), by lap number from 1; a lap not run yet shows "--".
/// </summary>
public class LapRecordBox : MonoBehaviour
{
	[SerializeField]
	private Text[] lapTexts = new Text[0];

	private int[] lapTimes = new int[0];

	/// <summary>
	/// Milliseconds as m:ss.fff.
	/// </summary>
	public static string FormatTime(int _ms)
	{
		return (_ms / 60000) + ":" + (_ms / 1000 % 60).ToString("00") + "." + (_ms % 1000).ToString("000");
	}

	public void SetupLaps(int _numLap)
	{
		lapTimes = new int[_numLap];
		for (int i = 0; i < lapTexts.Length; i++)
		{
			lapTexts[i].gameObject.SetActive(i < _numLap);
			lapTexts[i].text = "--";
		}
	}

	public void SetLapTime(int _lap, int _time)
	{
		lapTimes[_lap - 1] = _time;
		if (_lap <= lapTexts.Length)
		{
			lapTexts[_lap - 1].text = FormatTime(_time);
		}
	}

	public int[] GetLapTimes()
	{
		return (int[])lapTimes.Clone();
	}
}
