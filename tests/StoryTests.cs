using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The story's dialogs around a stage's race.</summary>
	public class StoryTests : ServerTest
	{
		static string Line => Text("UI/Canvas/Dialog/Line");

		static string Text(string path) => GameObject.Find(path)?.GetComponent<UnityEngine.UI.Text>().text;

		/// <summary>Play, then ACT_1 (a first tap focuses it, a second chooses it).</summary>
		void OpenAct1()
		{
			Tap("UI/Canvas/Main/Play");
			Engine.RunFrames(2);
			Tap("UI/Canvas/ActMenu/ActList/Container/ACT_1");
			Engine.RunFor(0.5f);
			Tap("UI/Canvas/ActMenu/ActList/Container/ACT_1");
			Engine.RunFrames(2);
		}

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
			Assert.Null(GameObject.Find("UI/Canvas/ActMenu/ActList"));
			Assert.Equal(new[] { "Stage 1-1", "Stage 1-2", "Stage 1-3" }, new[] { 1, 2, 3 }.Select(i => Text("UI/Canvas/StageMenu/Stage" + i)));
			Assert.Equal("ACT_1", ui.UIFsm.Fsm.Variables.GetFsmString("lastSelectStory").Value);

			ui.AcceptGlobalBackButtonClick();
			Engine.RunFrames(2);
			Assert.Null(GameObject.Find("UI/Canvas/StageMenu"));
			Assert.Equal("Story", ui.UIFsm.ActiveStateName);
			Assert.Equal("Act 1", Text("UI/Canvas/ActMenu/ActList/Container/ACT_1/Label"));
			Assert.Equal("Act 2", Text("UI/Canvas/ActMenu/ActList/Container/ACT_2/Label"));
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
			Assert.Null(Line);
			Assert.Equal("2 Zoe", Text("UI/Canvas/RaceStatus/Lanes/Lane2"));
		}

		[Fact]
		public void AWonStageRacePlaysItsAfterDialogThenTheMapAndALostOneGoesStraightBack()
		{
			SignUp();
			Assert.True(Await<bool>(PlayerAPIHandler.ReloadPlayerPartsData));
			OpenAct1();
			Tap("UI/Canvas/StageMenu/Stage1");
			Engine.RunFrames(2);
			Assert.Equal("First race? Show me what that car can do.", Line);
			Tap("UI/Canvas/Dialog/Next");
			Assert.Equal("Watch me.", Line);
			Tap("UI/Canvas/Dialog/Next");
			Engine.RunFrames(2);
			RunRace(3.2f);
			Assert.Equal("WIN", Text("UI/Canvas/RaceStatus/Result/Title"));
			Tap("UI/Canvas/RaceStatus/Result/Ok");
			Engine.RunFrames(2);
			Assert.Equal("Not bad for a rookie!", Line);
			Tap("UI/Canvas/Dialog/Next");
			Engine.RunFrames(2);
			Assert.Equal("Story", ui.UIFsm.ActiveStateName);

			// Zoe's car, on STAGE_1_3, is faster than the player's.
			Tap("UI/Canvas/ActMenu/ActList/Container/ACT_1");
			Engine.RunFrames(2);
			Tap("UI/Canvas/StageMenu/Stage3");
			Engine.RunFrames(2);
			RunRace(3.2f);
			Assert.Equal("LOSE", Text("UI/Canvas/RaceStatus/Result/Title"));
			Tap("UI/Canvas/RaceStatus/Result/Ok");
			Engine.RunFrames(2);
			Assert.Equal("Story", ui.UIFsm.ActiveStateName);
			Assert.Null(Line);
		}

		[Fact]
		public void ARepeatedStageSkipsItsDialogOnlyWhenTheOptionIsSet()
		{
			Player.StageRecords["STAGE_1_1"] = 3L;
			Enter("STORY", "STAGE");
			Assert.Equal("First race? Show me what that car can do.", Line);
			Enter("BACK");
			GameLocalSaveManager.SetOptionData(GameLocalSaveManager.OptionKey.SKIP_DIALOG, true);
			Enter("STAGE");
			Assert.Equal("StoryRace", ui.UIFsm.ActiveStateName);
			Assert.Null(Line);
		}
	}
}
