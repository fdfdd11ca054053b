/*
 * Plays story mode through scene object paths. Play opens the act menu, choosing an act takes two
 * taps, and a stage button shows the stage's opening dialog or goes straight to its race. After a
 * race, the result panel's Ok leads to an after-dialog or back to the Story state. Text lookups
 * return null for a missing object, which is how tests check that a menu or dialog is gone.
 * Results are checked both on screen and in the server's player record: stage rank, exp and coins.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The story's dialogs around a stage's race.</summary>
	public class StoryTests : ServerTest
	{
		/// <summary>
		/// Null whenever no dialog line is on screen.
		/// </summary>
		static string Line => Text("UI/Canvas/Dialog/Line");

		/// <summary>
		/// GameObject.Find finds only active objects. The ?. turns a missing one into null, but an
		/// object found without a Text component still throws.
		/// </summary>
		static string Text(string path) => GameObject.Find(path)?.GetComponent<UnityEngine.UI.Text>().text;

		/// <summary>Play, then ACT_1 (a first tap focuses it, a second chooses it).</summary>
		void OpenAct1()
		{
			Tap("UI/Canvas/Main/Play");
			Engine.RunFrames(2);
			Tap("UI/Canvas/ActMenu/ActList/Container/ACT_1");
			// Half a second of engine time separates the tap that focuses ACT_1 from the tap that
			// chooses it.
			Engine.RunFor(0.5f);
			Tap("UI/Canvas/ActMenu/ActList/Container/ACT_1");
			Engine.RunFrames(2);
		}

		/// <summary>
		/// Unlike the loader-waiting helpers elsewhere, this one only runs two frames after each
		/// event.
		/// </summary>
		void Enter(params string[] events)
		{
			foreach (string e in events)
			{
				ui.MoveToAction(e);
				Engine.RunFrames(2);
			}
		}

		[Fact]
		public void PlayListsTheActsAndAnActsStagesShowUntilBackClosesThem()
		{
			OpenAct1();
			// Choosing an act replaces the act list with its stage menu and records ACT_1 in the
			// state machine's lastSelectStory variable.
			Assert.Null(GameObject.Find("UI/Canvas/ActMenu/ActList"));
			Assert.Equal(new[] { "Stage 1-1", "Stage 1-2", "Stage 1-3" }, new[] { 1, 2, 3 }.Select(i => Text("UI/Canvas/StageMenu/Stage" + i)));
			Assert.Equal("ACT_1", ui.UIFsm.Fsm.Variables.GetFsmString("lastSelectStory").Value);

			// Back closes the stage menu, returns to the Story state and lists the acts again.
			ui.AcceptGlobalBackButtonClick();
			Engine.RunFrames(2);
			Assert.Null(GameObject.Find("UI/Canvas/StageMenu"));
			Assert.Equal("Story", ui.UIFsm.ActiveStateName);
			Assert.Equal("Act 1", Text("UI/Canvas/ActMenu/ActList/Container/ACT_1/Label"));
			Assert.Equal("Act 2", Text("UI/Canvas/ActMenu/ActList/Container/ACT_2/Label"));
		}

		[Fact]
		public void TheActMenusEnterAnimationCallsItsCallerBack()
		{
			Tap("UI/Canvas/Main/Play");
			Engine.RunFrames(2);
			bool entered = false;
			// The enter animation is started directly with a callback; two seconds of engine time
			// let it finish and call back.
			ui.GetPanelView(MainUIController.PanelViewID.ActMenu).PlayViewEnterAnimation(() => entered = true);
			Engine.RunFor(2f);
			Assert.True(entered);
		}

		[Fact]
		public void AStageButtonPlaysThatStagesDialogThenItsRaceWithThePlayerAndItsOpponents()
		{
			SignUp();
			OpenAct1();
			Tap("UI/Canvas/StageMenu/Stage2");
			Engine.RunFrames(2);
			Assert.Equal("The second track has tighter turns.", Line);
			Tap("UI/Canvas/Dialog/Next");
			Engine.RunFor(0.2f);
			Assert.Equal("StoryRace", ui.UIFsm.ActiveStateName);
			// The player's lane is marked with a leading "> " and the stage's opponents fill the
			// other lanes.
			Assert.Equal(new[] { "> 1 Ann", "2 Mia", "3 Kai" }, new[] { 1, 2, 3 }.Select(i => Text("UI/Canvas/RaceStatus/Lanes/Lane" + i)));
			Assert.Equal(RaceMode.STORY, RaceManager.Instance.Mode);
		}

		[Fact]
		public void AStageWithNoStartDialogGoesStraightToItsRace()
		{
			SignUp();
			OpenAct1();
			Tap("UI/Canvas/StageMenu/Stage3");
			Engine.RunFor(0.2f);
			Assert.Equal("StoryRace", ui.UIFsm.ActiveStateName);
			// Stage 3 has no opening dialog, so no line is shown and the race starts at once.
			Assert.Null(Line);
			Assert.Equal("2 Zoe", Text("UI/Canvas/RaceStatus/Lanes/Lane2"));
		}

		/// <summary>Stage 1 of act 1 from the stage menu, through its two dialog lines.</summary>
		void PlayStage1()
		{
			// Stage 1 has two opening lines, so Next is tapped twice before its race.
			Tap("UI/Canvas/StageMenu/Stage1");
			Engine.RunFrames(2);
			Assert.Equal("First race? Show me what that car can do.", Line);
			Tap("UI/Canvas/Dialog/Next");
			Tap("UI/Canvas/Dialog/Next");
			Engine.RunFrames(2);
		}

		/// <summary>
		/// Counts enabled Image components named Star… under the result panel; if the Result object
		/// is missing, Find returns null and this throws.
		/// </summary>
		static int StarsShown => GameObject.Find("UI/Canvas/RaceStatus/Result").GetComponentsInChildren<UnityEngine.UI.Image>().Count(i => i.name.StartsWith("Star") && i.enabled);

		[Fact]
		public void AStageWonWithAPerfectStartShowsThreeStarsExpAndCoinsKeepsTheRecordAndPlaysTheAfterDialog()
		{
			SignUp();
			// The parts reload must report success before the race can use the player's car.
			Assert.True(Await<bool>(PlayerAPIHandler.ReloadPlayerPartsData));
			OpenAct1();
			PlayStage1();
			RunRace(3.05f);
			Assert.Equal("CLEAR", Text("UI/Canvas/RaceStatus/Result/Title"));
			Assert.Equal(3, StarsShown);
			// The first win starts from LV 1 with 0 exp. Adding 150 passes the 100 needed for
			// level 1, which leaves 150 − 100 = 50 of the 150 needed at LV 2.
			Assert.Equal("LV 2  EXP 50/150  +150  LEVEL UP\nexp 150\ncoins 300", Text("UI/Canvas/RaceStatus/Result/Detail"));
			GameServer.Player p = server.Players.Values.Single();
			// The server keeps 3 stars, exp 150 and coins 1300, that is 300 won on top of 1000
			// held before the race.
			Assert.Equal((3, 150, 1300), (p.StageRecords["STAGE_1_1"], p.Exp, p.Currencies["coins"]));
			Assert.Equal(3, Player.GetStageRank("STAGE_1_1"));

			Tap("UI/Canvas/RaceStatus/Result/Ok");
			Engine.RunFrames(2);
			Assert.Equal("Not bad for a rookie!", Line);
			Tap("UI/Canvas/Dialog/Next");
			Engine.RunFrames(2);
			Assert.Equal("Story", ui.UIFsm.ActiveStateName);
		}

		[Fact]
		public void ALostStageShowsNoStarsKeepsNoRecordAndPlaysNoAfterDialog()
		{
			SignUp();
			Assert.True(Await<bool>(PlayerAPIHandler.ReloadPlayerPartsData));
			OpenAct1();
			Tap("UI/Canvas/StageMenu/Stage3");
			Engine.RunFrames(2);
			// This run loses the race, so no stars, no exp and no record are given, and Ok goes
			// straight back to Story without an after-dialog.
			RunRace(1.5f);
			Assert.Equal("FAILED", Text("UI/Canvas/RaceStatus/Result/Title"));
			Assert.Equal(0, StarsShown);
			Assert.Equal("LV 1  EXP 0/100  +0", Text("UI/Canvas/RaceStatus/Result/Detail"));
			Assert.Empty(server.Players.Values.Single().StageRecords);
			Assert.False(Player.HasStageRecord("STAGE_1_3"));
			Tap("UI/Canvas/RaceStatus/Result/Ok");
			Engine.RunFrames(2);
			Assert.Equal("Story", ui.UIFsm.ActiveStateName);
			Assert.Null(Line);
		}

		[Fact]
		public void AWonStagePlayedAgainSkipsItsDialogOnlyWithTheOptionAndAStageWithNoRecordStillPlaysIt()
		{
			SignUp();
			Assert.True(Await<bool>(PlayerAPIHandler.ReloadPlayerPartsData));
			OpenAct1();
			PlayStage1();
			RunRace(3.2f);
			Tap("UI/Canvas/RaceStatus/Result/Ok");
			Engine.RunFrames(2);
			Tap("UI/Canvas/Dialog/Next");
			Engine.RunFrames(2);

			// After the after-dialog, a single tap on ACT_1 opens the stage menu again.
			Tap("UI/Canvas/ActMenu/ActList/Container/ACT_1");
			Engine.RunFrames(2);
			Tap("UI/Canvas/StageMenu/Stage1");
			Engine.RunFrames(2);
			// With the skip option off, even a won stage plays its opening dialog.
			Assert.Equal("First race? Show me what that car can do.", Line);
			Enter("BACK");
			GameLocalSaveManager.SetOptionData(GameLocalSaveManager.OptionKey.SKIP_DIALOG, true);
			Tap("UI/Canvas/ActMenu/ActList/Container/ACT_1");
			Engine.RunFrames(2);
			// With the option on, stage 2 still shows its dialog because it has no record. Only
			// stage 1, already won, then skips straight to its race.
			Tap("UI/Canvas/StageMenu/Stage2");
			Engine.RunFrames(2);
			Assert.Equal("The second track has tighter turns.", Line);
			Enter("BACK");
			Tap("UI/Canvas/ActMenu/ActList/Container/ACT_1");
			Engine.RunFrames(2);
			Tap("UI/Canvas/StageMenu/Stage1");
			Engine.RunFrames(2);
			Assert.Equal("StoryRace", ui.UIFsm.ActiveStateName);
			Assert.Null(Line);
		}

		static string[] AvatarBoxes()
		{
			// Titles of the avatar boxes in hierarchy order; "???" marks one not yet unlocked.
			return GameObject.Find("UI/Canvas/AvatarSelect/DataBoxes").GetComponentsInChildren<UITextBox>()
				.Select(b => b.transform.Find("Title").GetComponent<UnityEngine.UI.Text>().text).ToArray();
		}

		[Fact]
		public void Stage3WonAtThreeStarsUnlocksItsAvatarAndLevel3UnlocksTheLevelOne()
		{
			SignUp();
			Assert.True(Await<bool>(PlayerAPIHandler.ReloadPlayerPartsData));
			OpenAct1();
			Tap("UI/Canvas/StageMenu/Stage3");
			Engine.RunFrames(2);
			RunRace(3.05f);
			Tap("UI/Canvas/RaceStatus/Result/Ok");
			Engine.RunFrames(2);
			Tap("UI/Canvas/Dialog/Next");
			Engine.RunFrames(2);
			Enter("BACK", "AVATAR");
			// Winning stage 3 at three stars unlocks the Mechanic box, while the third box stays
			// locked.
			Assert.Equal(new[] { "Rookie", "Mechanic", "???", "Champion" }, AvatarBoxes());

			// Raced again (Repeat), the result counts the exp from where that run started.
			Enter("BACK");
			OpenAct1();
			Tap("UI/Canvas/StageMenu/Stage3");
			Engine.RunFrames(2);
			RunRace(3.05f);
			Tap("UI/Canvas/RaceStatus/Result/Repeat");
			RunRace(3.05f);
			// The second win took LV 2 at 50/150 to LV 3 at 50/200. The repeat run adds 150,
			// reaching 200 and LV 4 at 0/250, which unlocks Veteran.
			Assert.Equal("LV 4  EXP 0/250  +150  LEVEL UP\nexp 150\ncoins 300", Text("UI/Canvas/RaceStatus/Result/Detail"));
			Tap("UI/Canvas/RaceStatus/Result/Ok");
			Engine.RunFrames(2);
			Tap("UI/Canvas/Dialog/Next");
			Engine.RunFrames(2);
			Enter("BACK", "AVATAR");
			Assert.Equal(new[] { "Rookie", "Mechanic", "Veteran", "Champion" }, AvatarBoxes());
		}
	}
}
