/*
 * Tests that the tutorial, resumed from a saved step, shows the right lines, moves its step on
 * through taps, menu moves and a race, and closes at its end. Every test first calls Start, which
 * adds the SDK and tutorial to the boot scene, saves the step, signs up, may strip motor parts
 * from the server's players, then logs in and runs a second. Shown reads popup text, while Enter
 * and Send drive menu actions and pointer events, each followed by frames so the UI catches up.
 */
using System.Collections.Generic;
using System.Linq;
using AetherNative;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
	/// <summary>The tutorial, started by the login from the saved step.</summary>
	public class TutorialTests : ServerTest
	{
		const string Popup = "UI/Canvas/Tutorial/";

		/// <summary>
		/// Yields null when no object exists at the path, so Assert.Null on it checks that this
		/// part of the popup is gone.
		/// </summary>
		static string Shown(string path) => GameObject.Find(Popup + path)?.GetComponent<UnityEngine.UI.Text>().text;

		/// <summary>A signed-up player's start with that tutorial step saved (a new player holds free motor parts).</summary>
		TutorialController Start(int saved, bool freeMotor = true)
		{
			Host.BootScene.AddAetherSDKIntegration("key", "secret");
			TutorialController tutorial = Host.BootScene.AddTutorial();
			// Saved before Login, which reads this step to choose where the tutorial resumes.
			GameLocalSaveManager.SaveTutorialStep(saved);
			SignUp();
			if (!freeMotor)
				foreach (GameServer.Player p in server.Players.Values)
					foreach (string id in p.Parts.Keys.Where(id => p.Parts[id].Contains("motor")).ToList()) p.Parts.Remove(id);
			Host.BootScene.Login();
			// One second lets the login finish and the tutorial popup open before the caller
			// asserts.
			Engine.RunFor(1f);
			return tutorial;
		}

		void Enter(params string[] events)
		{
			foreach (string e in events)
			{
				ui.MoveToAction(e);
				// Two frames after each action let the state machine switch state before the next
				// one.
				Engine.RunFrames(2);
			}
		}

		static void Send<T>(string path, System.Action<T, PointerEventData> handler) where T : IEventSystemHandler
		{
			// Dispatches the handler straight to the object at the absolute path, which is how the
			// tests press and release the start button.
			ExecuteEvents.Execute(GameObject.Find(path), new PointerEventData(), handler);
			Engine.RunFrames(1);
		}

		[Fact]
		public void ANewPlayerRunsTheTutorialFromItsFirstStepThroughTheRaceStart()
		{
			TutorialController tutorial = Start(0);
			Assert.Equal("Welcome, racer! Let's learn the ropes.", Shown("Dialog/Text"));
			Tap(Popup + "Dialog/Next");
			Assert.Equal("Tap Play and start the first stage.", Shown("Dialog/Text"));
			Tap(Popup + "Dialog/Next");
			Assert.Equal(3, GameLocalSaveManager.LoadTutorialStep());

			Enter("STORY", "STAGE");
			Tap("UI/Canvas/Dialog/Next");
			Tap("UI/Canvas/Dialog/Next");
			Engine.RunFor(2.1f);
			Assert.Equal(4, tutorial.TutorialStep);
			// Down then up after 0.5 s lets go before the green light, so a hint appears and is
			// gone 2.5 s later.
			Send<IPointerDownHandler>("UI/Canvas/RaceStatus/Start", ExecuteEvents.pointerDownHandler);
			Engine.RunFor(0.5f);
			Send<IPointerUpHandler>("UI/Canvas/RaceStatus/Start", ExecuteEvents.pointerUpHandler);
			Assert.Equal("Too early! Hold the button and let go when the light turns green.", Shown("Hints"));
			Engine.RunFor(2.5f);
			Assert.Null(Shown("Hints"));

			RunRace(3.2f);
			Assert.Equal(5, tutorial.TutorialStep);
			Assert.Equal("Well driven!", Shown("Dialog/Text"));
		}

		[Fact]
		public void AStepHighlightsItsButtonAndATapOnTheHighlightClicksIt()
		{
			TutorialController tutorial = Start(22);
			Tap(Popup + "Dialog/Next");
			Tap(Popup + "Dialog/Next");
			Tap("UI/Canvas/Main/Garage/Button");
			Engine.RunFrames(3);
			Assert.Equal("Edit", Shown("Highlight"));
			// Tapping the highlight clicks the button it marks, moving the menu to CarEdit.
			Tap(Popup + "Highlight");
			Engine.RunFor(1f);
			Assert.Equal("CarEdit", ui.UIFsm.ActiveStateName);
			Assert.Equal(26, tutorial.TutorialStep);
			Tap("UI/Canvas/TypeSelect/Types/body");
			Tap("UI/Canvas/TypeSelect/Types/body");
			Engine.RunFor(1f);
			Assert.Equal("CarPart", ui.UIFsm.ActiveStateName);
			Assert.Equal("Each part has a level; upgrade it to go faster.", Shown("Dialog/Text"));
		}

		[Fact]
		public void TheLastStepEndsTheTutorialAndLogsIt()
		{
			Start(60);
			Assert.Equal("That's all. Have fun racing!", Shown("Dialog/Text"));
			Tap(Popup + "Dialog/Next");
			Engine.RunFrames(1);
			Assert.Null(ui.GetPanelView(MainUIController.PanelViewID.Tutorial));
			Assert.True(Player.TutorialDone);
			Assert.Contains(AetherSDK.Analytics.Events, e => e.Name == "tutorial" && e.Params["finished"] == "true");

			// A second login after finishing must not reopen the tutorial.
			Host.BootScene.Login();
			Engine.RunFor(1f);
			Assert.Null(ui.GetPanelView(MainUIController.PanelViewID.Tutorial));
		}

		/// <summary>A saved step resumes at the start of its section, each opening with its line on the main menu.</summary>
		[Theory]
		[InlineData(0, 0, "Welcome, racer! Let's learn the ropes.")]
		[InlineData(7, 0, "Welcome, racer! Let's learn the ropes.")]
		[InlineData(15, 8, "Race again: this time the start is timed for you.")]
		[InlineData(16, 14, "Your cars wait in the garage.")]
		[InlineData(30, 22, "Let's look at your car's parts: edit the car, pick a part type and tap it again.")]
		[InlineData(31, 31, "Let's look at a part again: edit the car and open a part.")]
		[InlineData(46, 39, "Now race with your car.")]
		[InlineData(51, 39, "Now race with your car.")]
		[InlineData(51, 47, "The shop sells parts, stamina and more.", false)]
		[InlineData(59, 54, "Racing is better with friends.")]
		[InlineData(75, 60, "That's all. Have fun racing!")]
		public void ASavedStepResumesAtItsSectionStart(int saved, int resumed, string line, bool freeMotor = true)
		{
			// Example: saved step 15 resumes at 8, while 51 resumes at 39 with free motor parts
			// but at 47 without them.
			TutorialController tutorial = Start(saved, freeMotor);
			Assert.Equal(resumed, tutorial.TutorialStep);
			Assert.Equal(line, Shown("Dialog/Text"));
		}
	}
}
