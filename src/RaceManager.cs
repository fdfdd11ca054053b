using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a race's HUD. SetupData gives it the mode, the racers (the player first; each with its
/// "car") and the stage before the race state opens; once the state shows the race HUD
/// (PanelViewID.RaceStatus) it plays the start (the lanes, hold-to-start, the countdown, the launch
/// grade from the reaction time), keeps the race clock (stopped by pause, doubled by speed-up) and
/// shows the result. The race itself (the cars on the track) is the race scene's: it starts when the
/// player's car is released, runs on the race clock and shows on the HUD, and the player's finish
/// ends the race. A story race's end is the stage's: the game server is told its stars and the story
/// result shows what the player gained.
/// </summary>
public class RaceManager : MonoBehaviour
{
	/// <summary>
	/// The launch grades' upper bounds, in seconds between the green light and the release; a
	/// release before the green light fails.
	/// </summary>
	public const float PERFECT_REACTION = 0.1f;
	public const float GOOD_REACTION = 0.3f;

	/// <summary>
	/// The event the race state gets when the player leaves the result.
	/// </summary>
	public const string RACE_END_EVENT = "DONE";

	public static RaceManager Instance { get; private set; }

	public Action onShowResult;

	[SerializeField]
	protected int numLap = 3;

	[SerializeField]
	protected float[] lapLengths = { 1f, 1f, 1f };

	[SerializeField]
	protected float[] stabSetting = { 0.3f, 0.7f, 1f };

	[SerializeField]
	protected float[] enSetting = { 0.2f, 0.5f, 1f };

	protected RaceStatusPanelView hud;

	protected bool isSetUp;

	protected bool isRacing;

	protected float raceTime;

	protected RaceScene.Track track;

	protected int lapsRecorded;

	protected int lastLapEnd;

	public RaceMode Mode { get; private set; }
	public List<RaceCarData> Cars { get; private set; }
	public List<Dictionary<string, object>> Players { get; private set; }
	public Dictionary<string, object> StageData { get; private set; }
	public bool Pause { get; private set; }
	public bool IsSpeedUp { get; private set; }
	public int CameraIndex { get; private set; }
	public float ReactionTime { get; private set; }
	public CarSteer.SteerGrade StartGrade { get; private set; }
	public int Stars { get; private set; }

	public static CarSteer.SteerGrade GradeOfReaction(float _reaction)
	{
		if (_reaction < 0f)
		{
			return CarSteer.SteerGrade.FAIL;
		}
		if (_reaction <= PERFECT_REACTION)
		{
			return CarSteer.SteerGrade.PERFECT;
		}
		return _reaction <= GOOD_REACTION ? CarSteer.SteerGrade.GOOD : CarSteer.SteerGrade.NORMAL;
	}

	protected void Awake()
	{
		Instance = this;
	}

	public void SetupData(RaceMode _mode, List<Dictionary<string, object>> _players, Dictionary<string, object> _stageData, bool _isTutorial, int _level)
	{
		this.Mode = _mode;
		this.Players = _players;
		this.Cars = _players.ConvertAll(p => GameDataManager.PartsDataManager.GetRaceCarData((Dictionary<string, object>)p["car"]));
		this.StageData = _stageData;
		this.isSetUp = true;
	}

	/// <summary>
	/// A set-up race starts when the HUD opens; while it runs the clock shows on the HUD in
	/// milliseconds.
	/// </summary>
	protected void Update()
	{
		if (this.hud == null)
		{
			this.isRacing = false;
			if (this.isSetUp && MainUIController.Instance != null)
			{
				this.hud = MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.RaceStatus) as RaceStatusPanelView;
				if (this.hud != null)
				{
					this.StartRace();
				}
			}
			return;
		}
		if (this.isRacing && !this.Pause)
		{
			float seconds = Time.deltaTime * (this.IsSpeedUp ? 2f : 1f);
			this.raceTime += seconds;
			this.hud.TimePass = Mathf.FloorToInt(this.raceTime * 1000f);
			if (this.track != null)
			{
				this.track.Step(seconds);
				this.ShowTrack();
			}
		}
	}

	/// <summary>
	/// Each car's progress, the player's speed (km/h) and lap go to the HUD, each lap the player
	/// finishes to the lap records; the player's finish shows the result.
	/// </summary>
	protected void ShowTrack()
	{
		for (int i = 0; i < this.Cars.Count; i++)
		{
			this.hud.UpdateCarProgress(i, this.track.Progress(i));
		}
		this.hud.Speed = this.track.Speed(0) * 3.6f;
		int laps = this.track.LapsDone(0);
		while (this.lapsRecorded < laps)
		{
			int now = Mathf.FloorToInt(this.raceTime * 1000f);
			this.lapsRecorded++;
			this.hud.LastLapTime = now - this.lastLapEnd;
			this.hud.AddLapRecord(this.lapsRecorded, now - this.lastLapEnd);
			this.lastLapEnd = now;
		}
		this.hud.Lap = Mathf.Min(laps + 1, this.numLap);
		if (laps >= this.numLap)
		{
			bool isWin = this.track.IsFirst(0);
			this.Stars = this.track.Stars();
			this.track = null;
			this.ShowResult(isWin);
		}
	}

	protected void StartRace()
	{
		this.isSetUp = false;
		this.hud.OnPaused = (bool _paused) => { this.Pause = !_paused; };
		this.hud.OnSpeedUp = () => { this.IsSpeedUp = !this.IsSpeedUp; };
		this.hud.OnClickChangeCam = (int _idx) => { this.CameraIndex = _idx; };
		this.hud.OnClickRepeatRace = () =>
		{
			this.hud.Reset();
			this.PlayStart();
		};
		this.hud.Setup(this.Mode.ToString(), this.numLap, this.stabSetting, this.enSetting, this.lapLengths);
		this.hud.SetupCarProgress(this.Players.Count, 0);
		HashSet<PowerupsTypeEnum> powerups = this.Cars[0].powerups;
		this.hud.SetupPowerups(powerups.Contains(PowerupsTypeEnum.boost), powerups.Contains(PowerupsTypeEnum.brake), powerups.Contains(PowerupsTypeEnum.shield));
		this.PlayStart();
	}

	protected void PlayStart()
	{
		this.Pause = false;
		this.IsSpeedUp = false;
		this.isRacing = false;
		this.raceTime = 0f;
		this.track = null;
		this.lapsRecorded = 0;
		this.lastLapEnd = 0;
		// The result box starts from the player's data as each run starts.
		if (this.Mode == RaceMode.STORY)
		{
			PlayerDataManager player = GameDataManager.PlayerDataManager;
			this.hud.InitStoryResult(player.PlayerLevel, player.Exp, player.GetLevelExp);
		}
		else
		{
			// A test race against a friend's car keeps no best time.
			this.hud.InitTaResult(0, this.numLap);
		}
		this.hud.PlayViewEnterAnimation(() => this.hud.ShowLaneInfos(this.Players, 0, () => this.hud.ShowCarControl(() =>
			this.hud.ReadyToCountDown(false, () => { this.isRacing = true; }, this.HandleOnReleaseCar))));
	}

	protected void HandleOnReleaseCar(float _reaction)
	{
		this.ReactionTime = _reaction;
		this.StartGrade = GradeOfReaction(_reaction);
		this.track = new RaceScene.Track(this.Cars, this.lapLengths, this.numLap, this.StartGrade);
		switch (this.StartGrade)
		{
			case CarSteer.SteerGrade.PERFECT:
				this.hud.PlayerPerfectStart();
				break;
			case CarSteer.SteerGrade.GOOD:
				this.hud.PlayerGoodStart();
				break;
			case CarSteer.SteerGrade.NORMAL:
				this.hud.PlayerNormalStart();
				break;
			default:
				this.hud.PlayerFailStart();
				break;
		}
		this.hud.PlayGradeAnimation(this.StartGrade, (CarSteer.SteerGrade _grade) => this.hud.HideStartButton());
	}

	/// <summary>
	/// The race's end: the clock stops, the UI state machine's winRace takes the result and the
	/// mode's result box opens (OK leaves the race state): the story's for a story race, else the
	/// time attack's; onShowResult is told.
	/// </summary>
	public void ShowResult(bool _isWin)
	{
		this.isRacing = false;
		HutongGames.PlayMaker.FsmBool winRace = MainUIController.Instance.UIFsm.Fsm.Variables.GetFsmBool("winRace");
		if (winRace != null)
		{
			winRace.Value = _isWin;
		}
		if (_isWin)
		{
			this.hud.PlayerGoal();
		}
		int time = Mathf.FloorToInt(this.raceTime * 1000f);
		Action leave = () => MainUIController.Instance.MoveToAction(RACE_END_EVENT);
		if (this.Mode == RaceMode.STORY)
		{
			this.ShowStoryResult(_isWin, time, leave);
		}
		else
		{
			this.hud.ShowTaResultBox(_isWin, time, leave);
		}
		if (this.onShowResult != null)
		{
			this.onShowResult();
		}
	}

	/// <summary>
	/// The game server is told the selected stage's stars; its answer (the player's info, stage
	/// records and the race's rewards) goes to the player's data, and the story result box shows the
	/// stars, the time, the score, the player's level and exp, and the rewards.
	/// </summary>
	protected void ShowStoryResult(bool _isWin, int _time, Action _callback)
	{
		string stageId = MainUIController.Instance.UIFsm.Fsm.Variables.GetFsmString("stageIDSelected").Value;
		ServerCommManager.FinishStage(stageId, this.Stars, (bool _isSuccess, Dictionary<string, object> _reply) =>
		{
			PlayerDataManager player = GameDataManager.PlayerDataManager;
			Dictionary<string, object> rewards = new Dictionary<string, object>();
			if (_isSuccess)
			{
				Dictionary<string, object> data = (Dictionary<string, object>)_reply["data"];
				player.SetStartingData(data);
				foreach (Dictionary<string, object> reward in (List<object>)data["rewards"])
				{
					rewards[(string)reward["type"]] = reward["qty"];
				}
			}
			else
			{
				PopupController.AddErrorPopup(_reply);
			}
			this.hud.ShowStoryResultBox(this.Stars, _isWin, _time, this.hud.Score, player.PlayerLevel, player.Exp, rewards, _callback);
		});
	}
}
