using System;
using System.Collections.Generic;
using Ralmero.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The race's result. Before the race the Init calls keep where the player starts from (story: level
/// and exp; PVP: points and rank; time attack: best time and laps); the Show calls open the box with
/// the race's outcome against them, and the result's entries (the rewards). OK closes it and calls
/// back; Repeat closes it and runs the race again.
/// </summary>
public class ResultBox : MonoBehaviour
{
	[SerializeField]
	private Text title;

	[SerializeField]
	private Text time;

	[SerializeField]
	private Text score;

	[SerializeField]
	private Text detail;

	[SerializeField]
	private Image[] stars = new Image[0];

	[SerializeField]
	private Button okBtn;

	[SerializeField]
	private Button repeatBtn;

	public Action onClickRepeatRace;

	private Action callback;

	private int startLevel;

	private float startExp;

	private Func<int, int> expGetter;

	private int startPoint;

	private int startRank;

	private int bestTime;

	protected void Awake()
	{
		okBtn.onClick.AddListener(delegate
		{
			gameObject.SetActive(false);
			if (callback != null)
			{
				callback();
			}
		});
		repeatBtn.onClick.AddListener(delegate
		{
			gameObject.SetActive(false);
			if (onClickRepeatRace != null)
			{
				onClickRepeatRace();
			}
		});
	}

	/// <summary>
	/// _expGetter gives the exp a level starts at.
	/// </summary>
	public void InitStoryResult(int _level, float _exp, Func<int, int> _expGetter)
	{
		startLevel = _level;
		startExp = _exp;
		expGetter = _expGetter;
	}

	public void InitPvcStartData(int _point, int _rank, int _total)
	{
		startPoint = _point;
		startRank = _rank;
	}

	/// <summary>
	/// A best time of 0 is no record yet.
	/// </summary>
	public void InitTaStartData(int _bestTime, int _numLap)
	{
		bestTime = _bestTime;
	}

	public void ShowStoryResult(int _stars, int _time, int _score, int _level, float _exp, Dictionary<string, object> _result, Action _callback)
	{
		int levelExp = expGetter(_level);
		string text = "LV " + _level + "  EXP " + (int)(_exp - levelExp) + "/" + (expGetter(_level + 1) - levelExp) + "  +" + (int)(_exp - startExp);
		if (_level > startLevel)
		{
			text += "  " + RalmeroDynamicLocalizer.Get("RESULT_LEVEL_UP");
		}
		Show(_stars > 0 ? "RESULT_CLEAR" : "RESULT_FAILED", _stars, _time, _score, text, _result, _callback);
	}

	public void ShowPvpResult(bool _isWin, int _time, int _score, int _point, int _rank, int _total, Dictionary<string, object> _result, Action _callback)
	{
		string text = "RANK " + _rank + "/" + _total + " (" + (startRank - _rank).ToString("+0;-0;0") + ")  PT " + _point + " (" + (_point - startPoint).ToString("+0;-0;0") + ")";
		Show(_isWin ? "RESULT_WIN" : "RESULT_LOSE", 0, _time, _score, text, _result, _callback);
	}

	/// <summary>
	/// A won run faster than the best time (or with none yet) is the new record.
	/// </summary>
	public void ShowTaResult(bool _isWin, int _time, int[] _lapTimes, Action _callback)
	{
		bool isRecord = _isWin && (bestTime == 0 || _time < bestTime);
		string text = "BEST " + LapRecordBox.FormatTime(isRecord ? _time : bestTime) + (isRecord ? "  " + RalmeroDynamicLocalizer.Get("RESULT_NEW_RECORD") : string.Empty);
		for (int i = 0; i < _lapTimes.Length; i++)
		{
			text += "\nLAP " + (i + 1) + " " + LapRecordBox.FormatTime(_lapTimes[i]);
		}
		Show(_isWin ? "RESULT_WIN" : "RESULT_LOSE", 0, _time, -1, text, null, _callback);
	}

	private void Show(string _titleKey, int _stars, int _time, int _score, string _detail, Dictionary<string, object> _result, Action _callback)
	{
		gameObject.SetActive(true);
		callback = _callback;
		title.text = RalmeroDynamicLocalizer.Get(_titleKey);
		time.text = LapRecordBox.FormatTime(_time);
		score.gameObject.SetActive(_score >= 0);
		score.text = _score.ToString();
		for (int i = 0; i < stars.Length; i++)
		{
			stars[i].enabled = i < _stars;
		}
		if (_result != null)
		{
			foreach (KeyValuePair<string, object> entry in _result)
			{
				_detail += "\n" + RalmeroDynamicLocalizer.Get(entry.Key) + " " + entry.Value;
			}
		}
		detail.text = _detail;
	}
}
