/*
 * Tests for the race HUD and race rules, run in a simulated scene. The constructor builds the boot
 * scene's managers, car room and UI. StartTestRace walks the UI state machine to the team screen,
 * loads two players with SetupData and fires TEST_RACE, then returns the race status panel the
 * tests drive. Pointer input goes through Send, which runs one frame after each event.
 * Engine.RunFor advances simulated time so timed behaviour can be checked: the start lights,
 * pause, speed-up and the result boxes.
 */
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class RaceTests : SceneTest
	{
		/// <summary>
		/// The UI controller returned by AddUI; tests change screens through its state machine and
		/// fetch panels from it.
		/// </summary>
		readonly MainUIController ui;

		/// <summary>The boot scene's managers and UI, as the host builds them.</summary>
		public RaceTests()
		{
			// Managers and the car room are added before the UI, and two frames run before any
			// test so the new components have started and updated once.
			Host.BootScene.AddManagers();
			Host.BootScene.AddCarRoom();
			ui = Host.BootScene.AddUI();
			Engine.RunFrames(2);
		}

		/// <summary>
		/// Transform.Find takes a slash path relative to root; a missing path throws on .gameObject
		/// instead of returning null.
		/// </summary>
		static GameObject At(Component root, string path) => root.transform.Find(path).gameObject;

		/// <summary>
		/// Colours of Light1 to Light3 under Lights, in that order, so they can be compared against
		/// an array in one assertion.
		/// </summary>
		static Color[] Lights(Component hud) => new[] { "Light1", "Light2", "Light3" }.Select(n => At(hud, "Lights/" + n).GetComponent<Image>().color).ToArray();

		static void Send<T>(GameObject go, System.Action<T, PointerEventData> handler) where T : IEventSystemHandler
		{
			ExecuteEvents.Execute(go, new PointerEventData(), handler);
			// One frame runs after the event so work the handler leaves for the next update can be
			// seen by the assertions.
			Engine.RunFrames(1);
		}

		/// <summary>A body, a chassis and the motor, new parts of the shipped table.</summary>
		static Dictionary<string, object> Car(string motor) => new[] { ("body", "sh_01"), ("chassis", "c_01"), ("motor", motor) }.ToDictionary(p => p.Item1,
			p => (object)new Dictionary<string, object> { { "itemId", "" }, { "partId", p.Item2 }, { "partType", p.Item1 }, { "exp", 0 }, { "slot", new List<object>() } });

		/// <summary>A test race from the team screen: SetupData, then the TEST_RACE event opens the HUD.</summary>
		RaceStatusPanelView StartTestRace(Dictionary<string, object> annCar = null, Dictionary<string, object> boCar = null)
		{
			// SOCIETY then GROUP reaches the team screen, which is where TEST_RACE is sent from.
			ui.MoveToAction("SOCIETY");
			ui.MoveToAction("GROUP");
			// Default cars: Ann carries a boost powerup, so Boost is shown and Shield hidden; Bo's
			// car is marked shadow.
			var players = new List<Dictionary<string, object>>
			{
				new Dictionary<string, object> { { "name", "Ann" }, { "car", annCar ?? new Dictionary<string, object> { { "powerups", new List<object> { "boost" } } } } },
				new Dictionary<string, object> { { "name", "Bo" }, { "car", boCar ?? new Dictionary<string, object> { { "shadow", true } } } }
			};
			RaceManager.Instance.SetupData(RaceMode.TEST_TA, players, new Dictionary<string, object>(), false, 0);
			// Two frames let the state machine enter TestRace and bring up the HUD before the
			// panel is returned.
			ui.MoveToAction("TEST_RACE");
			Engine.RunFrames(2);
			return (RaceStatusPanelView)ui.GetPanelView(MainUIController.PanelViewID.RaceStatus);
		}

		/// <summary>
		/// Runs one race through the HUD: lane intro, hold-to-start lights, launch grade, pause and
		/// speed buttons, camera toggles and the result box.
		/// </summary>
		[Fact]
		public void RaceHudHoldsToStartGradesTheLaunchAndShowsTheResult()
		{
			RaceManager race = RaceManager.Instance;
			RaceStatusPanelView hud = StartTestRace();
			Assert.Equal("TestRace", ui.UIFsm.ActiveStateName);
			// Lane1 shows Ann as player 1, with the leading marker.
			Assert.Equal("> 1 Ann", At(hud, "Lanes/Lane1").GetComponent<Text>().text);
			Assert.True(At(hud, "Powerups/Boost").activeSelf);
			Assert.False(At(hud, "Powerups/Shield").activeSelf);
			Engine.RunFor(2.1f);
			// About two seconds after the race opens, the lane intro has hidden itself.
			Assert.False(At(hud, "Lanes").activeSelf);

			GameObject start = At(hud, "Start");
			Send<IPointerDownHandler>(start, ExecuteEvents.pointerDownHandler);
			// 1.5 s into the hold, two lights are red and the third is still grey; 1.7 s later all
			// three are green.
			Engine.RunFor(1.5f);
			Assert.Equal(new[] { Color.red, Color.red, new Color(0.3f, 0.3f, 0.3f) }, Lights(hud));
			Engine.RunFor(1.7f);
			Assert.Equal(new[] { Color.green, Color.green, Color.green }, Lights(hud));
			Send<IPointerUpHandler>(start, ExecuteEvents.pointerUpHandler);
			// Releasing 3.2 s after pressing is graded GOOD on the manager and in the HUD's Grade
			// text.
			Assert.Equal(CarSteer.SteerGrade.GOOD, race.StartGrade);
			Assert.Equal("GOOD", hud.Grade);

			int before = hud.TimePass;
			Send<IPointerClickHandler>(hud.ButtonList[0].gameObject, ExecuteEvents.pointerClickHandler);
			Assert.True(race.Pause);
			Engine.RunFor(1f);
			// ButtonList[0] toggles pause. A paused second may add at most 40 to TimePass, which
			// counts milliseconds (61234 prints as 1:01.234 below).
			Assert.InRange(hud.TimePass - before, 0, 40);
			Send<IPointerClickHandler>(hud.ButtonList[0].gameObject, ExecuteEvents.pointerClickHandler);
			Send<IPointerClickHandler>(hud.ButtonList[1].gameObject, ExecuteEvents.pointerClickHandler);
			before = hud.TimePass;
			Engine.RunFor(1f);
			// ButtonList[1] is speed-up: one real second now adds about 2000 ms, twice the normal
			// rate.
			Assert.InRange(hud.TimePass - before, 1950, 2050);
			Send<IPointerClickHandler>(At(hud, "Cameras/Cam2"), ExecuteEvents.pointerClickHandler);
			// Cam2 selects camera index 1, counting from zero, and unchecks the Cam1 toggle.
			Assert.Equal(1, race.CameraIndex);
			Assert.False(At(hud, "Cameras/Cam1").GetComponent<Toggle>().isOn);

			bool shown = false;
			// The callback is replaced so the test can see that ShowResult fires it.
			race.onShowResult = () => shown = true;
			race.ShowResult(true);
			Assert.True(shown);
			Assert.Equal("WIN", At(hud, "Result/Title").GetComponent<Text>().text);
			Assert.StartsWith("BEST ", At(hud, "Result/Detail").GetComponent<Text>().text);
			Assert.Contains("NEW RECORD", At(hud, "Result/Detail").GetComponent<Text>().text);
			Send<IPointerClickHandler>(At(hud, "Result/Ok"), ExecuteEvents.pointerClickHandler);
			// Ok on the result box returns the UI to the Friends state.
			Assert.Equal("Friends", ui.UIFsm.ActiveStateName);
		}

		[Fact]
		public void PauseStopsTheCarsAndTheClockAndSpeedUpHalvesTheTimeTheRaceTakes()
		{
			RaceStatusPanelView hud = StartTestRace(Car("m_01"), Car("m_01"));
			float start = Time.time;
			// normal is the time from the callback to the end of the first race, with no speed-up.
			RunRace(3.2f, () => start = Time.time);
			float normal = Time.time - start;
			int clock = hud.TimePass;
			Assert.Equal(1f, hud.GetComponentInChildren<ProgressBox>().CarProgress[0]);
			// Car 0 has finished with progress 1, and each lap took at least a second but no more
			// than the whole race clock.
			Assert.All(hud.GetComponentInChildren<LapRecordBox>().GetLapTimes(), lap => Assert.InRange(lap, 1000, clock));

			Send<IPointerClickHandler>(At(hud, "Result/Repeat"), ExecuteEvents.pointerClickHandler);
			// The second race is run with the speed-up on and one second of pause in the middle.
			RunRace(3.2f, () =>
			{
				start = Time.time;
				Send<IPointerClickHandler>(hud.ButtonList[1].gameObject, ExecuteEvents.pointerClickHandler);
				Engine.RunFor(1f);
				float[] moved = hud.GetComponentInChildren<ProgressBox>().CarProgress;
				Assert.All(moved, p => Assert.InRange(p, 0.01f, 0.5f));
				Assert.True(hud.Speed > 0f);
				Send<IPointerClickHandler>(hud.ButtonList[0].gameObject, ExecuteEvents.pointerClickHandler);
				int paused = hud.TimePass;
				Engine.RunFor(1f);
				// While paused, both car progress values and the race clock stay exactly as they
				// were.
				Assert.Equal(moved, hud.GetComponentInChildren<ProgressBox>().CarProgress);
				Assert.Equal(paused, hud.TimePass);
				Send<IPointerClickHandler>(hud.ButtonList[0].gameObject, ExecuteEvents.pointerClickHandler);
			});
			// Leaving out the paused second, the sped-up race takes half the wall time of the
			// first. Its race clock still matches the first within 50 ms, so speed-up changes only
			// how fast time passes.
			Assert.InRange(Time.time - start - 1f, normal / 2 - 0.1f, normal / 2 + 0.1f);
			Assert.InRange(hud.TimePass, clock - 50, clock + 50);
		}

		[Fact]
		public void AFailStartLosesTimeAgainstTheSameCarThatAPerfectStartBeats()
		{
			RaceStatusPanelView hud = StartTestRace(Car("m_01"), Car("m_01"));
			// A 1.5 s hold ends before the lights go green; as the first test shows, only two of
			// them are red at that point.
			RunRace(1.5f);
			Assert.Equal(CarSteer.SteerGrade.FAIL, RaceManager.Instance.StartGrade);
			Assert.Equal("LOSE", At(hud, "Result/Title").GetComponent<Text>().text);
			int fail = hud.TimePass;

			Send<IPointerClickHandler>(At(hud, "Result/Repeat"), ExecuteEvents.pointerClickHandler);
			RunRace(3.05f);
			Assert.Equal(CarSteer.SteerGrade.PERFECT, RaceManager.Instance.StartGrade);
			Assert.Equal("WIN", At(hud, "Result/Title").GetComponent<Text>().text);
			// A PERFECT start wins against the same m_01 car that beat the FAIL start, and the
			// race clock is 1.9 to 2 s shorter.
			Assert.InRange(fail - hud.TimePass, 1900, 2000);
		}

		[Fact]
		public void TheStarsAreNoneForALostRaceElseOnePlusTheLaunchsBonus()
		{
			int Stars(string opponentMotor, CarSteer.SteerGrade launch)
			{
				// Both cars go through the parts table; the Track gets one weight of 1, 3 and the
				// launch grade, and is stepped 60 s so the race is over.
				var cars = new[] { Car("m_01"), Car(opponentMotor) }.Select(GameDataManager.PartsDataManager.GetRaceCarData).ToList();
				var track = new RaceScene.Track(cars, new[] { 1f }, 3, launch);
				track.Step(60f);
				return track.Stars();
			}
			// The m_02 opponent wins even against a PERFECT launch, so the stars are 0. Winning
			// gives 1 star plus 0 for NORMAL, 1 for GOOD and 2 for PERFECT.
			Assert.Equal(0, Stars("m_02", CarSteer.SteerGrade.PERFECT));
			Assert.Equal(1, Stars("m_01", CarSteer.SteerGrade.NORMAL));
			Assert.Equal(2, Stars("m_01", CarSteer.SteerGrade.GOOD));
			Assert.Equal(3, Stars("m_01", CarSteer.SteerGrade.PERFECT));
		}

		/// <summary>
		/// Reaction bounds: any negative time is FAIL, 0 up to 0.1 is PERFECT, above 0.1 up to 0.3
		/// is GOOD, and above 0.3 is NORMAL. Each bound includes its upper end.
		/// </summary>
		[Theory]
		[InlineData(-0.001f, CarSteer.SteerGrade.FAIL)]
		[InlineData(0f, CarSteer.SteerGrade.PERFECT)]
		[InlineData(0.1f, CarSteer.SteerGrade.PERFECT)]
		[InlineData(0.101f, CarSteer.SteerGrade.GOOD)]
		[InlineData(0.3f, CarSteer.SteerGrade.GOOD)]
		[InlineData(0.301f, CarSteer.SteerGrade.NORMAL)]
		public void LaunchGradeFollowsTheReactionTimeBounds(float reaction, CarSteer.SteerGrade grade)
		{
			Assert.Equal(grade, RaceManager.GradeOfReaction(reaction));
		}

		[Fact]
		public void DataStringPacksTheHudStateInFixedWidthFields()
		{
			RaceStatusPanelView hud = StartTestRace();
			hud.Score = 12;
			hud.TimePass = 3456;
			hud.LastLapTime = 789;
			hud.Lap = 2;
			// Progress is written as a whole percent, cut off rather than rounded: 0.456 gives
			// 045, not 046, and 1 gives 100.
			hud.UpdateCarProgress(0, 0.456f);
			hud.UpdateCarProgress(1, 1f);
			hud.JumpStab = 0.5f;
			hud.Stability = 0.25f;
			hud.AddLapRecord(1, 61234);
			// Field layout: score, time and last lap, six digits each, zero-padded; then a
			// one-digit lap. A single digit comes before each group that follows: 2 before the two
			// progress fields, then JumpStab and Stability as percents, and 3 before the three
			// six-digit lap slots. Lap 1 fills the first slot.
			Assert.Equal("000012" + "003456" + "000789" + "2" + "2" + "045" + "100" + "050" + "025" + "3" + "061234" + "000000" + "000000", hud.GetDataString());
			// Lap times are shown as minutes:seconds.milliseconds, so 61234 ms becomes 1:01.234.
			Assert.Equal("1:01.234", At(hud, "LapRecord/Lap1").GetComponent<Text>().text);
		}

		[Fact]
		public void ResultBoxesCompareTheRaceWithItsStartAndRepeatRestartsTheStart()
		{
			RaceStatusPanelView hud = StartTestRace();
			Text detail = At(hud, "Result/Detail").GetComponent<Text>();
			int closed = 0;
			// The curve gives the total exp where each level starts: level 3 starts at 300 and
			// level 4 at 400.
			hud.InitStoryResult(2, 150f, level => level * 100);
			hud.ShowStoryResultBox(2, true, 61000, 500, 3, 320f, new Dictionary<string, object> { { "coins", 100 } }, () => closed++);
			Assert.Equal("CLEAR", At(hud, "Result/Title").GetComponent<Text>().text);
			// Total exp 320 minus the earlier 150 gives +170. At level 3 that is 320 - 300 = 20 of
			// the 400 - 300 = 100 needed, and level 3 is above the starting level 2, so LEVEL UP
			// is shown.
			Assert.Equal("LV 3  EXP 20/100  +170  LEVEL UP\ncoins 100", detail.text);
			// Two of the three stars are lit, matching the first argument 2.
			Assert.Equal(new[] { true, true, false }, new[] { "Star1", "Star2", "Star3" }.Select(n => At(hud, "Result/" + n).GetComponent<Image>().enabled));
			Send<IPointerClickHandler>(At(hud, "Result/Ok"), ExecuteEvents.pointerClickHandler);
			Assert.Equal(1, closed);

			hud.InitPvpResult(1000, 5, 50);
			hud.ShowPvpResultBox(0, false, 70000, 300, 980, 7, 50, null, () => closed++);
			Assert.Equal("LOSE", At(hud, "Result/Title").GetComponent<Text>().text);
			// Points 1000 to 980 shows -20. Rank 5 to 7 shows -2, a drop of two places.
			Assert.Equal("RANK 7/50 (-2)  PT 980 (-20)", detail.text);

			// Repeat hides the result box without calling its close callback and restarts the lane
			// intro. The start button can be used again once the intro has finished.
			Send<IPointerClickHandler>(At(hud, "Result/Repeat"), ExecuteEvents.pointerClickHandler);
			Assert.False(At(hud, "Result").activeSelf);
			Assert.Equal(1, closed);
			Assert.True(At(hud, "Lanes").activeSelf);
			Engine.RunFor(2.1f);
			Assert.True(At(hud, "Start").GetComponent<Button>().interactable);
		}

		[Fact]
		public void NetworkViewRemoveRPCsRemovesTheOwnersBufferedCalls()
		{
			var owner = new GameObject("Owner");
			NetworkView view = owner.AddComponent<NetworkView>();
			NetworkView other = new GameObject("Other").AddComponent<NetworkView>();
			// The owner buffers two calls under two different buffered modes; the other view
			// buffers one, which must survive.
			view.RPC("Hit", RPCMode.AllBuffered);
			view.RPC("Boost", RPCMode.OthersBuffered);
			other.RPC("Hit", RPCMode.AllBuffered);
			var fsm = new Fsm("Net", owner) { StartState = "Remove" };
			// An empty FsmOwnerDefault points the action at the FSM's owner, so only the owner's
			// buffered calls are removed.
			var action = new NetworkViewRemoveRPCs { gameObject = new FsmOwnerDefault() };
			fsm.AddState("Remove").AddAction(action);
			fsm.Start();
			Assert.True(action.Finished);
			Assert.Empty(Network.BufferedRPCs(view.viewID));
			Assert.Equal(new[] { "Hit" }, Network.BufferedRPCs(other.viewID));
		}

		[Fact]
		public void ATutorialReleaseAfterTheLightsStartsTheRaceOnce()
		{
			RaceStatusPanelView hud = StartTestRace();
			Engine.RunFor(2.1f);
			int started = 0;
			hud.StartTutorial();
			// In tutorial mode, the start callback fires once when the button is released after
			// the lights.
			hud.ReadyToCountDown(false, () => started++, _ => { });
			Send<IPointerDownHandler>(At(hud, "Start"), ExecuteEvents.pointerDownHandler);
			Engine.RunFor(3.2f);
			Send<IPointerUpHandler>(At(hud, "Start"), ExecuteEvents.pointerUpHandler);
			Assert.Equal(1, started);
		}
	}
}
