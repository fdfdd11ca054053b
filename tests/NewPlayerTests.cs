/*
 * Walks the new-player wizard by tapping its buttons, checking its texts and current step after
 * each move, and checks that the server holds a player only once the confirm step is passed; also
 * checks that a second start logs in with the stored credentials and skips the wizard.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The first start's sign-up step and the second start.</summary>
	public class NewPlayerTests : ServerTest
	{
		const string Panel = "UI/Canvas/NewPlayer/";

		static string Text(string path) => GameObject.Find(Panel + path).GetComponent<UnityEngine.UI.Text>().text;

		/// <summary>
		/// Taps a wizard button, waits a second for the panel to react, and returns the step the
		/// panel is then on.
		/// </summary>
		static Depleted_NewPlayerPanelView.NewPlayerMode Step(string button)
		{
			Tap(Panel + button);
			Engine.RunFor(1f);
			return Object.FindObjectOfType<Depleted_NewPlayerPanelView>().mode;
		}

		/// <summary>The start with nothing stored: the login's popup, then the new-player panel.</summary>
		static void FirstStart()
		{
			// The constructor has already booted and nothing is stored yet, so the login shows its
			// no-account popup, which Ok dismisses before the wizard shows.
			Host.BootScene.Login();
			Answer("Ok");
			Engine.RunFor(0.5f);
		}

		static void TypeName(string name)
		{
			GameObject.Find(Panel + "NameDialog/Input").GetComponent<UnityEngine.UI.InputField>().Type(name);
			Tap(Panel + "NameDialog/Ok");
			Engine.RunFor(1f);
		}

		[Fact]
		public void NewPlayerStepsThroughTheWizardSignsUpAndReachesMain()
		{
			FirstStart();
			Assert.Equal("CREATE YOUR NAME", Text("NameDialog/Message"));
			// An empty name and one with a space are both refused: the dialog is still active
			// after them.
			TypeName("");
			TypeName("Ann Lee");
			Assert.True(GameObject.Find(Panel + "NameDialog").activeSelf);
			TypeName("Ann");
			// Find returns null once the dialog is inactive or gone, so the accepted name closed
			// it.
			Assert.Null(GameObject.Find(Panel + "NameDialog"));
			Assert.Equal("CHOOSE YOUR AVATAR", Text("TitleBox/Title"));
			Assert.Equal(("Rookie", "A new racer.", "Next", "Back"), (Text("DataBox/Title"), Text("DataBox/Desc"), Text("Next"), Text("Back")));
			Assert.Equal(Depleted_NewPlayerPanelView.NewPlayerMode.CarPack, Step("Next"));
			Assert.Equal("SELECT YOUR CAR", Text("TitleBox/Title"));
			Assert.Equal("Sprinter", Text("DataBox/Title"));
			Assert.Equal(Depleted_NewPlayerPanelView.NewPlayerMode.Confirm, Step("Next"));
			Assert.Equal("Ann", Text("DataBox/Title"));

			// The final Next on the confirm step signs up: the panel closes and the server's
			// single player carries the typed name and the chosen avatar and start pack.
			Tap(Panel + "Next");
			Engine.RunFor(1f);
			Assert.Null(GameObject.Find("UI/Canvas/NewPlayer"));
			GameServer.Player p = server.Players.Values.Single();
			Assert.Equal(("Ann", "AVATAR_01", "STARTPACK_01"), (p.Name, p.Avatar, p.StartPack));
			Assert.Equal(p.Id, GameLocalSaveManager.GetPlayerCredential()["playerId"]);
			Assert.Equal("Ann", Player.BasicData["name"]);
			Assert.Equal("Main", ui.UIFsm.ActiveStateName);
			Assert.NotNull(ui.GetPanelView(MainUIController.PanelViewID.Main));
		}

		[Fact]
		public void BackGoesOneStepFromEachStepAndDoesNothingOnTheFirst()
		{
			FirstStart();
			TypeName("Ann");
			Assert.Equal(Depleted_NewPlayerPanelView.NewPlayerMode.Name, Step("Back"));
			Assert.Equal("CREATE YOUR NAME", Text("NameDialog/Message"));
			TypeName("Ann");
			Step("Next");
			Assert.Equal(Depleted_NewPlayerPanelView.NewPlayerMode.Avatar, Step("Back"));
			Step("Next");
			Step("Next");
			Assert.Equal(Depleted_NewPlayerPanelView.NewPlayerMode.CarPack, Step("Back"));
			// Stepping back and forth never passed the confirm step, so no player was created.
			Assert.Empty(server.Players);
		}

		[Fact]
		public void SecondStartLogsInWithTheStoredCredentials()
		{
			SignUp("Bea");
			Boot();
			Host.BootScene.Login();
			Engine.RunFrames(3);
			Assert.Equal("Bea", Player.BasicData["name"]);
			Assert.False(ShowsPopup);
			Assert.Null(GameObject.Find("UI/Canvas/NewPlayer"));
		}
	}
}
