using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The story's dialogs around a stage's race.</summary>
	public class StoryTests : ServerTest
	{
		static string Line => GameObject.Find("UI/Canvas/Dialog/Line")?.GetComponent<UnityEngine.UI.Text>().text;

		void Enter(params string[] events)
		{
			foreach (string e in events)
			{
				ui.MoveToAction(e);
				Engine.RunFrames(2);
			}
		}

		[Fact]
		public void TheStageDialogPlaysBeforeTheRaceAndTheAfterDialogOnlyAfterAWin()
		{
			Enter("STORY", "STAGE");
			Assert.Equal("StoryStart", ui.UIFsm.ActiveStateName);
			Assert.Equal("First race? Show me what that car can do.", Line);
			Tap("UI/Canvas/Dialog/Next");
			Assert.Equal("Watch me.", Line);
			Tap("UI/Canvas/Dialog/Next");
			Engine.RunFrames(2);
			Assert.Equal("StoryRace", ui.UIFsm.ActiveStateName);
			Assert.Null(Line);

			ui.UIFsm.Fsm.Variables.GetFsmBool("winRace").Value = true;
			Enter("DONE");
			Assert.Equal("Not bad for a rookie!", Line);
			Tap("UI/Canvas/Dialog/Next");
			Engine.RunFrames(2);
			Assert.Equal("Story", ui.UIFsm.ActiveStateName);

			ui.UIFsm.Fsm.Variables.GetFsmBool("winRace").Value = false;
			Enter("STAGE");
			Tap("UI/Canvas/Dialog/Next");
			Tap("UI/Canvas/Dialog/Next");
			Engine.RunFrames(2);
			Enter("DONE");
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

			Player.StageRecords.Remove("STAGE_1_1");
			ui.UIFsm.Fsm.Variables.GetFsmString("stageIDSelected").Value = "STAGE_1_3";
			Enter("DONE", "STORY", "STAGE");
			Assert.Equal("StoryRace", ui.UIFsm.ActiveStateName);
		}
	}
}
