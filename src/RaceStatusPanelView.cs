/*
 * Drives the in-race display: callers push race values in, and they are shown on pulsing numbers,
 * segmented bars, lap texts and a progress track. It also runs the start sequence and raises
 * camera, pause and speed-up events to listeners. The start runs in order: Setup or Reset, then
 * ShowCarControl (sets readyToStart), then ReadyToCountDown (stores callbacks, sets
 * readyToCountDown). HandleOnPressHoldBtn then starts the three-second light countdown coroutine,
 * and HandleOnReleaseHoldBtn reports the launch reaction time. Auto-start presses the hold by
 * itself half a second after ReadyToCountDown and releases as soon as the count ends. Grade,
 * message and result animations are triggered separately by callers once the race runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Ralmero;
using UnityEngine;
using UnityEngine.UI;

public class RaceStatusPanelView : UIPanelView
{
	public Action<int> OnClickChangeCam;

	public Action<bool> OnPaused;

	public Action OnSpeedUp;

	[SerializeField]
	private PulsateNumber score;

	[SerializeField]
	private PulsateNumber timePass;

	[SerializeField]
	private PulsateNumber lastLapTime;

	[SerializeField]
	private Text speed;

	[SerializeField]
	private Text lapText;

	[SerializeField]
	private Text totalLapText;

	[SerializeField]
	private CountDownLightBox countDownLightBox;

	[SerializeField]
	private ProgressBox progressBox;

	[SerializeField]
	private SegmentedValueBar jumpBox;

	[SerializeField]
	private SegmentedValueBar stabilityBox;

	[SerializeField]
	private SegmentedValueBar durabilityBar;

	[SerializeField]
	private ResultBox resultBox;

	[SerializeField]
	private Text gradeText;

	[SerializeField]
	private EnhancedToggleGroup changeCamToggles;

	[SerializeField]
	private GameObjectToggleGroup powerupsGroup;

	[SerializeField]
	private LaneInfoBox laneInfoBox;

	/// <summary>
	/// Lap count shown until Setup replaces it through TotalLap; Reset reuses whatever value it
	/// holds to size the lap record.
	/// </summary>
	private int totalLap = 3;

	private int lap;

	[SerializeField]
	private LapRecordBox lapRecord;

	[SerializeField]
	private Button startBtn;

	[SerializeField]
	private SequenceAnimationBox topAnimations;

	[SerializeField]
	private SequenceAnimationBox botAnimations;

	[SerializeField]
	private SequenceAnimationBox startBtnAnimations;

	[SerializeField]
	private RalmeroGeneralInterface msgAnimations;

	/// <summary>
	/// Stored by ReadyToCountDown and fired when the countdown reaches zero, or on the player's
	/// release in tutorial mode.
	/// </summary>
	private Action countEndCallback;

	/// <summary>
	/// Receives the reaction time in seconds on a launch, or 0 in tutorial mode.
	/// </summary>
	private Action<float> releaseCarCallback;

	/// <summary>
	/// Time.time at which the green light is due, overwritten with the actual time when the
	/// countdown ends; it is the zero point of the reaction time.
	/// </summary>
	private float countEndTime;

	/// <summary>
	/// Set when the countdown coroutine finishes; in auto mode a release is ignored until it is
	/// true, and in tutorial mode it separates an early release from a launch.
	/// </summary>
	private bool countEnd;

	/// <summary>
	/// True between an accepted press and its release; a release call while it is false has no
	/// effect, so the forced release after timeOut does nothing once the player has let go.
	/// </summary>
	private bool heldCar;

	/// <summary>
	/// Set only when ShowCarControl finishes its animation and cleared on launch; a press needs
	/// both this and readyToCountDown.
	/// </summary>
	private bool readyToStart;

	private bool readyToCountDown;

	private bool autoStart;

	[SerializeField]
	private bool tutorial;

	[SerializeField]
	protected AudioManager.BGMEnum[] bgms;

	/// <summary>
	/// Seconds after the green light before a manual player's release is forced; changed through
	/// SetTimeOut.
	/// </summary>
	private float timeOut = 1f;

	/// <summary>
	/// Reads and writes the result box's field directly, so assigning here replaces any handler
	/// already set there.
	/// </summary>
	public Action OnClickRepeatRace
	{
		get
		{
			return resultBox.onClickRepeatRace;
		}
		set
		{
			resultBox.onClickRepeatRace = value;
		}
	}

	public void StartTutorial()
	{
		tutorial = true;
	}

	/// <summary>
	/// Score, TimePass and LastLapTime all read and write the PulsateNumber's TargetNum, which is
	/// also what GetDataString writes out.
	/// </summary>
	public int Score
	{
		get
		{
			return score.TargetNum;
		}
		set
		{
			score.TargetNum = value;
		}
	}

	public int TimePass
	{
		get
		{
			return timePass.TargetNum;
		}
		set
		{
			timePass.TargetNum = value;
		}
	}

	public int LastLapTime
	{
		get
		{
			return lastLapTime.TargetNum;
		}
		set
		{
			lastLapTime.TargetNum = value;
		}
	}

	/// <summary>
	/// Shown with one decimal, so the getter returns the rounded value parsed back from the text:
	/// setting 12.345 reads back as 12.3.
	/// </summary>
	public float Speed
	{
		get
		{
			return float.Parse(speed.text);
		}
		set
		{
			speed.text = value.ToString("F1");
		}
	}

	public float Stability
	{
		get
		{
			return stabilityBox.Value;
		}
		set
		{
			stabilityBox.SetValue(value);
		}
	}

	public float JumpStab
	{
		get
		{
			return jumpBox.Value;
		}
		set
		{
			jumpBox.SetValue(value);
		}
	}

	public float Energy
	{
		get
		{
			return durabilityBar.Value;
		}
		set
		{
			durabilityBar.SetValue(value);
		}
	}

	/// <summary>
	/// Shown with at least two digits: 3 shows as 03, while 123 still shows all three digits.
	/// </summary>
	public int Lap
	{
		get
		{
			return lap;
		}
		set
		{
			lap = value;
			lapText.text = lap.ToString("00");
		}
	}

	public int TotalLap
	{
		get
		{
			return totalLap;
		}
		set
		{
			totalLap = value;
			totalLapText.text = totalLap.ToString("00");
		}
	}

	public string Grade
	{
		get
		{
			return gradeText.text;
		}
		set
		{
			gradeText.text = value;
		}
	}

	/// <summary>
	/// Uses the first entry of the base panel's valueAry.
	/// </summary>
	public string RaceSpeed
	{
		get
		{
			return valueAry[0].text;
		}
		set
		{
			valueAry[0].text = value;
		}
	}

	/// <summary>
	/// Each flag turns one powerup toggle on or off, mapped to indexes 0, 1 and 2 in order.
	/// </summary>
	public void SetupPowerups(bool b, bool b2, bool b3)
	{
		powerupsGroup.TurnToggle(0, b);
		powerupsGroup.TurnToggle(1, b2);
		powerupsGroup.TurnToggle(2, b3);
	}

	public void SetupCarProgress(int numOfCar, int playerIdx)
	{
		progressBox.SetCarPoint(numOfCar, playerIdx);
	}

	public void UpdateCarProgress(int idx, float prog)
	{
		progressBox.UpdateCarPoint(idx, prog);
	}

	public void AddLapRecord(int lap, int time)
	{
		lapRecord.SetLapTime(lap, time);
	}

	/// <summary>
	/// buttonList[0] is wired to pause and buttonList[1] to speed-up; OnDisable removes the same
	/// handlers so re-enabling does not add them twice.
	/// </summary>
	protected override void OnEnable()
	{
		changeCamToggles.onToggleOn += HandleOnClickChangeCam;
		buttonList[0].onClick.AddListener(HandleOnPaused);
		buttonList[1].onClick.AddListener(HandleOnSpeedUp);
		FlurryTopManager.LogEnterPage("InGame", "Main");
	}

	protected override void OnDisable()
	{
		changeCamToggles.onToggleOn -= HandleOnClickChangeCam;
		buttonList[0].onClick.RemoveListener(HandleOnPaused);
		buttonList[1].onClick.RemoveListener(HandleOnSpeedUp);
	}

	/// <summary>
	/// Puts every display back to its starting value, turns the lap lengths into track marks,
	/// applies the bar segments and picks the music for the race mode.
	/// </summary>
	public void Setup(string bgm, int numLap, float[] stabSetting, float[] enSetting, float[] lapLengths)
	{
		topAnimations.Reset();
		botAnimations.Reset();
		startBtnAnimations.Reset();
		startBtn.interactable = false;
		Energy = 1f;
		Score = 0;
		TimePass = 0;
		LastLapTime = 0;
		Speed = 0f;
		Lap = 0;
		TotalLap = numLap;
		lapRecord.SetupLaps(numLap);
		// The lengths are summed cumulatively and then divided by the total: {100, 200, 100}
		// becomes {100, 300, 400} and then {0.25, 0.75, 1}. With a positive total the last mark is
		// 1.
		float num = 0f;
		float[] maxLaps = new float[lapLengths.Length];
		for (int i = 0; i < lapLengths.Length; i++)
		{
			num += lapLengths[i];
			maxLaps[i] = num;
		}
		for (int j = 0; j < maxLaps.Length; j++)
		{
			maxLaps[j] = maxLaps[j] / num;
		}
		progressBox.SetLapPoints(maxLaps);
		// The jump and stability bars share the same stabSetting segments.
		jumpBox.SetSegments(stabSetting);
		stabilityBox.SetSegments(stabSetting);
		durabilityBar.SetSegments(enSetting);
		// Mode strings map to bgms slots 0, 1 or 2; any string not listed falls back to slot 0,
		// the same as story.
		int bGMEnum = 0;
		if (bgm == "STORY" || bgm == "ACTIVITY")
		{
			bGMEnum = 0;
		}
		else if (bgm == "PVP" || bgm == "TEST_PVP")
		{
			bGMEnum = 1;
		}
		else if (bgm == "TA" || bgm == "TEST_TA")
		{
			bGMEnum = 2;
		}
		AudioManager.ChangeBGM(bgms[bGMEnum], true);
	}

	/// <summary>
	/// Like Setup, but keeps the lap total, track marks, segments and music. It also zeroes the
	/// jump and stability bars and puts the countdown lights back to step 4.
	/// </summary>
	public void Reset()
	{
		topAnimations.Reset();
		botAnimations.Reset();
		startBtnAnimations.Reset();
		startBtn.interactable = false;
		Energy = 1f;
		Score = 0;
		TimePass = 0;
		LastLapTime = 0;
		Speed = 0f;
		Lap = 0;
		lapRecord.SetupLaps(TotalLap);
		jumpBox.SetValue(0f);
		stabilityBox.SetValue(0f);
		durabilityBar.SetValue(1f);
		countDownLightBox.SetLightStep(4);
	}

	public void InitStoryResult(int level, float exp, Func<int, int> expGetter)
	{
		resultBox.InitStoryResult(level, exp, expGetter);
	}

	public void InitPvpResult(int point, int rank, int total)
	{
		resultBox.InitPvcStartData(point, rank, total);
	}

	public void InitTaResult(int pBestTime, int numLap)
	{
		resultBox.InitTaStartData(pBestTime, numLap);
	}

	/// <summary>
	/// Arms the start and clears the previous grade text. The start button is enabled only in
	/// manual mode. The auto press after 0.5 s still needs readyToStart, so ShowCarControl must
	/// have finished first.
	/// </summary>
	public void ReadyToCountDown(bool auto, Action startCallback, Action<float> releaseCallback)
	{
		autoStart = auto;
		countEndTime = 0f;
		countEnd = false;
		countEndCallback = startCallback;
		releaseCarCallback = releaseCallback;
		Grade = string.Empty;
		readyToCountDown = true;
		startBtn.interactable = !autoStart;
		AudioManager.PlaySFX(AudioManager.SFXEnum.RACE_READY);
		if (autoStart)
		{
			TweenBridge.delayedCall(0.5f, delegate(object obj)
			{
				HandleOnPressHoldBtn();
			});
		}
	}

	public void SetTimeOut(float value)
	{
		timeOut = value;
	}

	/// <summary>
	/// When the coroutine ends outside tutorial mode, countEndCallback fires first. Auto mode then
	/// releases at once; manual mode forces a release timeOut seconds later if the car is still
	/// held. In tutorial mode the callback is not fired here; HandleOnReleaseHoldBtn fires it on
	/// the player's release.
	/// </summary>
	private void StartCountDown()
	{
		countDownLightBox.SetLightStep(4);
		// When the lights will reach zero, until the count ends and sets the time it did.
		countEndTime = Time.time + 3f;
		StartCoroutine(UpdateCountDown(3f, delegate(bool b)
		{
			countEndTime = Time.time;
			countEnd = true;
			if (!tutorial)
			{
				countEndCallback();
				if (autoStart)
				{
					HandleOnReleaseHoldBtn();
				}
				else
				{
					TweenBridge.delayedCall(timeOut, delegate(object obj)
					{
						if (heldCar)
						{
							TimeOut();
						}
						HandleOnReleaseHoldBtn();
					});
				}
			}
			else
			{
				ReleaseButton();
			}
		}));
	}

	private void TimeOut()
	{
	}

	public void ReleaseButton()
	{
	}

	/// <summary>
	/// A press is ignored unless both flags are set; clearing readyToCountDown means a second press
	/// before release cannot start a second countdown.
	/// </summary>
	public void HandleOnPressHoldBtn()
	{
		if (readyToStart && readyToCountDown)
		{
			AudioManager.PlaySFX(AudioManager.SFXEnum.RACE_HOLD);
			readyToCountDown = false;
			heldCar = true;
			StartCountDown();
		}
	}

	/// <summary>
	/// In manual mode a release is accepted any time after a press, so letting go before the green
	/// light still launches, with a negative time. In auto mode the release waits for countEnd.
	/// </summary>
	public void HandleOnReleaseHoldBtn()
	{
		if (countEnd || !autoStart)
		{
			if (heldCar)
			{
				// Seconds between the green light and the release, passed to releaseCarCallback as
				// the launch reaction time. Before the count ends it is measured from when the count
				// will end, so an early release is negative.
				float num = Time.time - countEndTime;
				// In tutorial mode, an early release stops the countdown coroutine and re-arms the
				// hold so the player can press again.
				if (tutorial && !countEnd)
				{
					StopAllCoroutines();
					heldCar = false;
					readyToCountDown = true;
					countDownLightBox.SetLightStep(4);
					if (TutorialController.Instance != null)
					{
						TutorialController.Instance.ReleaseTooEarly();
					}
				}
				else
				{
					// Launch: the button is disabled and dimmed to half brightness, and clearing
					// readyToStart blocks any further press.
					startBtn.interactable = false;
					startBtn.image.color = Color.white * 0.5f;
					readyToStart = false;
					heldCar = false;
					if (tutorial)
					{
						// Fired here because StartCountDown skips countEndCallback in tutorial
						// mode; the reaction time is reported as zero.
						countEndCallback();
						releaseCarCallback(0f);
					}
					else
					{
						// Example: a press at 10.0 s sets the due time to 13.0, so a release at
						// 12.8 passes -0.2. A release 0.3 s after the count actually ends passes
						// 0.3.
						releaseCarCallback(num);
					}
					if (tutorial)
					{
						countEnd = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Message 0 steps through animation states 1, 2 and 3, each requested from the previous step's
	/// callback. Message 1 shows in state 1 for two seconds, then is hidden and set back to state
	/// 0.
	/// </summary>
	public void PlayerPerfectStart()
	{
		AudioManager.PlaySFX(AudioManager.SFXEnum.RACE_PERFECT);
		msgAnimations.Imgs[0].enabled = true;
		msgAnimations.Anims[0].AcceptSetRequestedStateIndex(1, delegate
		{
			msgAnimations.Anims[0].AcceptSetRequestedStateIndex(2, delegate
			{
				msgAnimations.Anims[0].RequestedStateIndex = 3;
			});
		});
		msgAnimations.Imgs[1].enabled = true;
		msgAnimations.Anims[1].RequestedStateIndex = 1;
		TweenBridge.delayedCall(2f, delegate()
		{
			msgAnimations.Imgs[1].enabled = false;
			msgAnimations.Anims[1].RequestedStateIndex = 0;
		});
	}

	public void PlayerGoodStart()
	{
		AudioManager.PlaySFX(AudioManager.SFXEnum.RACE_GOOD);
	}

	public void PlayerFailStart()
	{
		AudioManager.PlaySFX(AudioManager.SFXEnum.RACE_FAIL);
	}

	public void PlayerNormalStart()
	{
		AudioManager.PlaySFX(AudioManager.SFXEnum.RACE_FAIL);
	}

	/// <summary>
	/// Same three-state chain as the perfect-start message, applied to message 2, with no hide
	/// afterwards.
	/// </summary>
	public void PlayerGoal()
	{
		msgAnimations.Imgs[2].enabled = true;
		msgAnimations.Anims[2].AcceptSetRequestedStateIndex(1, delegate
		{
			msgAnimations.Anims[2].AcceptSetRequestedStateIndex(2, delegate
			{
				msgAnimations.Anims[2].RequestedStateIndex = 3;
			});
		});
	}

	public void ShowStoryResultBox(int stars, bool goal, int pTime, int pScore, int level, float exp, Dictionary<string, object> result, Action callback)
	{
		resultBox.ShowStoryResult(stars, pTime, pScore, level, exp, result, callback);
	}

	public void ShowPvpResultBox(int stars, bool goal, int pTime, int pScore, int point, int rank, int total, Dictionary<string, object> result, Action callback)
	{
		// The star count is reduced to a win flag: any positive value counts as a win.
		resultBox.ShowPvpResult(stars > 0, pTime, pScore, point, rank, total, result, callback);
	}

	public void ShowTaResultBox(bool isWin, int pTime, Action callback)
	{
		// Passes the lap times recorded through AddLapRecord.
		resultBox.ShowTaResult(isWin, pTime, lapRecord.GetLapTimes(), callback);
	}

	/// <summary>
	/// The grade's enum name slides in from x 1000 to the centre in 0.1 s, holds 0.5 s, then slides
	/// out to x -1000 in 0.1 s. Only then does the callback receive the grade.
	/// </summary>
	public void PlayGradeAnimation(CarSteer.SteerGrade sgrade, Action<CarSteer.SteerGrade> callback)
	{
		Grade = Enum.GetName(typeof(CarSteer.SteerGrade), sgrade);
		gradeText.rectTransform.anchoredPosition = new Vector3(1000f, -400f);
		TweenBridge.move(gradeText.rectTransform, new Vector3(0f, -400f, 0f), 0.1f).setOnComplete(delegate()
		{
			TweenBridge.move(gradeText.rectTransform, new Vector3(-1000f, -400f, 0f), 0.1f).setDelay(0.5f).setOnComplete(delegate()
			{
				if (callback != null)
				{
					callback(sgrade);
				}
			});
		});
	}

	/// <summary>
	/// t starts at time + 1, so with time 3 the integer part steps 3, 2, 1, and each change sets
	/// the lights and plays its beep once. Once t reaches 1 or less, about three seconds in, the
	/// lights go to 0, the go sounds play and the callback runs before the trailing half-second
	/// wait.
	/// </summary>
	private IEnumerator UpdateCountDown(float time, Action<bool> callback)
	{
		float t = time + 1f;
		int lastCountDownNo = 4;
		while (true)
		{
			t -= Time.deltaTime;
			if (t > 1f)
			{
				// lastCountDownNo starts at 4, so the first frame, where t is just under 4,
				// triggers step 3.
				if (lastCountDownNo != (int)t)
				{
					lastCountDownNo = (int)t;
					if ((int)t == 3)
					{
						AudioManager.PlaySFX(AudioManager.SFXEnum.RACE_3);
					}
					else if ((int)t == 2)
					{
						AudioManager.PlaySFX(AudioManager.SFXEnum.RACE_2);
					}
					else
					{
						AudioManager.PlaySFX(AudioManager.SFXEnum.RACE_1);
					}
					countDownLightBox.SetLightStep((int)t);
				}
				yield return null;
				continue;
			}
			countDownLightBox.SetLightStep(0);
			AudioManager.PlaySFX(AudioManager.SFXEnum.RACE_0);
			AudioManager.PlaySFX(AudioManager.SFXEnum.RACE_GO);
			break;
		}
		callback(true);
		yield return new WaitForSeconds(0.5f);
	}

	private void TestAnimation()
	{
		topAnimations.Reset();
		botAnimations.Reset();
		startBtnAnimations.Reset();
		PlayViewEnterAnimation(null);
	}

	/// <summary>
	/// Plays the start button sequence, then the bottom sequence, and finally selects camera toggle
	/// 0.
	/// </summary>
	public void HideStartButton()
	{
		startBtnAnimations.PlaySequenceAnimation(delegate
		{
			botAnimations.PlaySequenceAnimation(delegate
			{
				changeCamToggles.TurnOnToggle(0);
			}, false);
		}, true);
	}

	public void HandleOnClickChangeCam(int idx)
	{
		AudioManager.PlaySFX(AudioManager.SFXEnum.RACE_CAM);
		if (OnClickChangeCam != null)
		{
			OnClickChangeCam(idx);
		}
	}

	public override void PlayViewEnterAnimation(Action callback)
	{
		topAnimations.PlaySequenceAnimation(delegate
		{
			if (callback != null)
			{
				callback();
			}
		}, false);
	}

	public void Stop()
	{
	}

	public void HandleOnPaused()
	{
		if (OnPaused != null)
		{
			// Passes RaceManager.Instance.Pause as read at click time.
			OnPaused(RaceManager.Instance.Pause);
		}
	}

	public void HandleOnSpeedUp()
	{
		if (OnSpeedUp != null)
		{
			OnSpeedUp();
		}
	}

	/// <summary>
	/// The global back button does the same as the pause button and always returns true.
	/// </summary>
	protected override bool HandleOnGlobalBackButtonClick(bool isPlayLeaveAnimation, Delegate.VoidDelegate _callback)
	{
		if (OnPaused != null)
		{
			OnPaused(RaceManager.Instance.Pause);
		}
		return true;
	}

	public void ShowLaneInfos(List<Dictionary<string, object>> racerInfoList, int carLane, Action callback)
	{
		laneInfoBox.gameObject.SetActive(true);
		laneInfoBox.ShowInfos(racerInfoList, carLane, callback);
	}

	/// <summary>
	/// The button is enabled and readyToStart set only after the animation ends, so presses during
	/// the animation are ignored.
	/// </summary>
	public void ShowCarControl(Action callback)
	{
		startBtnAnimations.PlaySequenceAnimation(delegate
		{
			startBtn.interactable = true;
			readyToStart = true;
			if (callback != null)
			{
				callback();
			}
		}, false);
	}

	/// <summary>
	/// Joins fixed-width fields with no separators, in this order: score, elapsed time, last lap,
	/// lap, car count, car progress, jump, stability, lap-time count, lap times. Score, times and
	/// each lap time use six digits; progress, jump and stability are three-digit percentages, so
	/// 0.456 becomes 045. The lap and both counts are unpadded, so their widths vary with their
	/// values.
	/// </summary>
	public string GetDataString()
	{
		string text = string.Empty;
		text += score.TargetNum.ToString("000000");
		text += timePass.TargetNum.ToString("000000");
		text += lastLapTime.TargetNum.ToString("000000");
		text += lap.ToString();
		float[] carProgress = progressBox.CarProgress;
		text += carProgress.Length.ToString();
		for (int i = 0; i < carProgress.Length; i++)
		{
			text += Mathf.FloorToInt(carProgress[i] * 100f).ToString("000");
		}
		text += Mathf.FloorToInt(jumpBox.Value * 100f).ToString("000");
		text += Mathf.FloorToInt(stabilityBox.Value * 100f).ToString("000");
		int[] lapTimes = lapRecord.GetLapTimes();
		text += lapTimes.Length.ToString();
		for (int j = 0; j < lapTimes.Length; j++)
		{
			text += lapTimes[j].ToString("000000");
		}
		return text;
	}

	/// <summary>
	/// Going to the background sends OnPaused(false); returning to the foreground sends nothing.
	/// </summary>
	private void OnApplicationPause(bool IsPaused)
	{
		if (IsPaused && OnPaused != null)
		{
			OnPaused(false);
		}
	}
}
