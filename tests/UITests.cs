/*
 * Drives the main menu UI in a hosted boot scene through its public surface. Each test taps
 * buttons or raises pointer events with ExecuteEvents, advances the engine by frames or seconds,
 * and then asserts on three things: the UI state machine's active state name, which panel views
 * exist, and which callbacks fired. The constructor builds the managers, the car room and the UI
 * before every test. Tests then share the controller through the ui field, while pop panels are
 * instantiated from test resources under the MainUIController.Instance front canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using ListScrollerCollections;
using Ralmero;
using Ralmero.Animation;
using Ralmero.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class UITests : SceneTest
	{
		/// <summary>
		/// Controller returned by AddUI; every test reaches panels and the FSM through it.
		/// </summary>
		readonly MainUIController ui;

		/// <summary>The boot scene's managers, UI root and car room, as the host builds them.</summary>
		public UITests()
		{
			Host.BootScene.AddManagers();
			Host.BootScene.AddCarRoom();
			ui = Host.BootScene.AddUI();
			// Two frames run after the build so that start-up work has happened before any test
			// queries panels; the first test expects the FSM to already be in Main.
			Engine.RunFrames(2);
		}

		/// <summary>
		/// Sends the click handler straight to the component's GameObject, so no raycast or
		/// on-screen layout is involved.
		/// </summary>
		static void Tap(Component c) => ExecuteEvents.Execute(c.gameObject, new PointerEventData(), ExecuteEvents.pointerClickHandler);

		/// <summary>
		/// Instantiates a prefab from the TestPanels resource folder under the front canvas;
		/// passing false keeps the prefab's local transform rather than its world position.
		/// </summary>
		static T Open<T>(string prefab) where T : Component => UnityEngine.Object.Instantiate(Resources.Load<T>("TestPanels/" + prefab), MainUIController.Instance.FrontUICanvas.transform, false);

		[Fact]
		public void MainMenuStartsOnTheMainPanelAndHandlesItsButtons()
		{
			var main = (MainPanelView)ui.GetPanelView(MainUIController.PanelViewID.Main);
			Assert.Equal("Main", ui.UIFsm.ActiveStateName);
			main.SetDailyBonusVisible(false);
			main.SetVideoButtonVisible(false);
			// With the daily bonus and video buttons hidden, the four buttons are expected on,
			// off, on, off.
			Assert.Equal(new[] { true, false, true, false }, main.ButtonList.Select(b => b.gameObject.activeSelf));
			// EnableBtn addresses InternalButtonAry by the same index and changes interactable,
			// not visibility.
			main.EnableBtn(1, false);
			Assert.False(main.InternalButtonAry[1].Btn.interactable);

			var drags = new List<Vector2>();
			int taps = 0;
			main.onCarDrag = drags.Add;
			main.onCarTapped = () => taps++;
			var plane = main.GetComponentInChildren<RalmeroTouchPlane>();
			// One drag with a delta of (12, 0), then an end-drag and one frame before the tap; the
			// drag handler is expected to report exactly that delta once and the tap handler to
			// fire once.
			ExecuteEvents.Execute(plane.gameObject, new PointerEventData { delta = new Vector2(12, 0) }, ExecuteEvents.dragHandler);
			ExecuteEvents.Execute(plane.gameObject, new PointerEventData(), ExecuteEvents.endDragHandler);
			Engine.RunFrames(1);
			Tap(plane);
			Assert.Equal(new[] { new Vector2(12, 0) }, drags);
			Assert.Equal(1, taps);

			int backs = 0;
			main.OnClickBackButton = () => backs++;
			// The global back press reaches the panel's OnClickBackButton handler, and the FSM
			// stays in Main.
			ui.AcceptGlobalBackButtonClick();
			Assert.Equal(1, backs);
			Assert.Equal("Main", ui.UIFsm.ActiveStateName);

			Application.OpenedUrls.Clear();
			// Tapping the third button with no pause is expected to open two URLs, in this order,
			// within 1.2 seconds.
			Tap(main.ButtonList[2]);
			Engine.RunFor(1.2f);
			Assert.Equal(new[] { "fb://page/000000000000000", "https://www.facebook.com/ExampleFanPage" }, Application.OpenedUrls);
			Application.OpenedUrls.Clear();
			main.OpenFacebookPage();
			// When the application pauses after the first URL opens, only that URL is expected, so
			// the second one is never opened.
			Engine.ApplicationPause(true);
			Engine.RunFor(1.2f);
			Assert.Equal(new[] { "fb://page/000000000000000" }, Application.OpenedUrls);
		}

		[Fact]
		public void StoryStateShowsTheMapAndActMenuUntilItIsLeft()
		{
			// The STORY event is recorded in the FSM string lastSelectRace, hides the car, and
			// replaces the main panel with the map and act menu.
			ui.MoveToAction("STORY");
			Engine.RunFrames(1);
			Assert.Equal("STORY", ui.UIFsm.Fsm.Variables.GetFsmString("lastSelectRace").Value);
			Assert.False(GameObject.Find("CarRoom").transform.Find("Car").gameObject.activeSelf);
			Assert.Null(ui.GetPanelView(MainUIController.PanelViewID.Main));
			var map = (MapPanelView)ui.GetPanelView(MainUIController.PanelViewID.MapMenu);
			Assert.NotNull(ui.GetPanelView(MainUIController.PanelViewID.ActMenu));
			Assert.Equal(0, map.CurrentHighlightPoint);
			Assert.Equal("STORY", map.transform.Find("TipTitle").GetComponent<Text>().text);

			// The map accepts only destinations it knows; KART is out of range and throws.
			Assert.Throws<ArgumentOutOfRangeException>(() => map.MoveTo("KART"));
			// Moving to the current destination keeps the FSM in Story, while ACTIVITY, one frame
			// later, moves it to Events and removes both story panels.
			map.MoveTo("STORY");
			Assert.Equal("Story", ui.UIFsm.ActiveStateName);
			map.MoveTo("ACTIVITY");
			Engine.RunFrames(1);
			Assert.Equal("Events", ui.UIFsm.ActiveStateName);
			Assert.Null(ui.GetPanelView(MainUIController.PanelViewID.MapMenu));
			Assert.Null(ui.GetPanelView(MainUIController.PanelViewID.ActMenu));

			// BACK rebuilds the map, and the map's second button leads to Ranks.
			ui.MoveToAction("BACK");
			Engine.RunFrames(1);
			Tap(((MapPanelView)ui.GetPanelView(MainUIController.PanelViewID.MapMenu)).ButtonList[1]);
			Assert.Equal("Ranks", ui.UIFsm.ActiveStateName);
		}

		[Fact]
		public void ActMenuListsTheActsSpreadsInAndReportsTheChosenOne()
		{
			var acts = (ActMenuView)ui.AddPanelView(MainUIController.PanelViewID.ActMenu);
			var data = new Dictionary<string, object>();
			// Each act entry is a dictionary holding its NAME, keyed by act id.
			foreach (string id in new[] { "A1", "A2", "A3", "A4" }) data[id] = new Dictionary<string, object> { { "NAME", "ACT_" + id } };
			acts.SetStartingState(data, new[] { "A1", "A2", "A3", "A4" }, "A3");
			Engine.RunFrames(1);
			var list = acts.GetComponentInChildren<WDListScroller>();
			// Starting on A3 focuses the third real button, so the index is 2.
			Assert.Equal(2, list.CurrentFocusRealButtonIndex);
			// Clones are expected beyond the four real buttons.
			Assert.True(list.GetButtonsAndClones().Count > 4);

			var focusedAnim = acts.GetFocusActButton().GetComponent<RalmeroCustomLinearAnimation>();
			var neighbour = list.GetButtonsAndClones()[3].GetComponent<RalmeroCustomLinearAnimation>();
			bool entered = false;
			acts.OnEnterAnimComplete = () => entered = true;
			acts.PlayViewEnterAnimation(null);
			// At 0.1 s the focused act has risen above 0 while its neighbour at index 3 is still
			// at 0; a second later the enter animation has finished, OnEnterAnimComplete has
			// fired, and the neighbour rests at 40 to three decimals.
			Engine.RunFor(0.1f);
			Assert.True(focusedAnim.AnimatedGO.transform.localPosition.y > 0);
			Assert.Equal(0f, neighbour.AnimatedGO.transform.localPosition.y);
			Engine.RunFor(1f);
			Assert.True(entered);
			Assert.Equal(40f, neighbour.AnimatedGO.transform.localPosition.y, 3);

			var chosen = new List<string>();
			acts.OnActChoose = chosen.Add;
			// Tapping the focused button reports its id, A3, not its position.
			Tap(acts.GetFocusActButton());
			Assert.Equal(new[] { "A3" }, chosen);
		}

		[Fact]
		public void SocietyHubButtonsSubmitTheirPanelChange()
		{
			ui.MoveToAction("SOCIETY");
			var hub = (SocietyPanelView)ui.GetPanelView(MainUIController.PanelViewID.Society);
			Engine.RunFrames(1);
			// The hub's second button submits a change to the Group state, and one frame later the
			// hub panel is gone.
			Tap(hub.ButtonList[1]);
			Engine.RunFrames(1);
			Assert.Equal("Group", ui.UIFsm.ActiveStateName);
			Assert.Null(ui.GetPanelView(MainUIController.PanelViewID.Society));
		}

		[Fact]
		public void BackGoesToTheStateMachineWhenThePanelLeavesIt()
		{
			ui.MoveToAction("SOCIETY");
			Engine.RunFrames(1);
			// The Society panel does not keep the back press, so it reaches the state machine,
			// which returns to Main and rebuilds the main panel.
			ui.AcceptGlobalBackButtonClick();
			Engine.RunFrames(1);
			Assert.Equal("Main", ui.UIFsm.ActiveStateName);
			Assert.NotNull(ui.GetPanelView(MainUIController.PanelViewID.Main));
			Assert.Null(ui.GetPanelView(MainUIController.PanelViewID.Society));
		}

		[Fact]
		public void ConfirmAndNumberPopPanelsAnswerTheirChoice()
		{
			var confirm = Open<ConfirmPopPanel>("ConfirmPopPanel");
			// SetMessage fills the confirm text with the item name and price.
			confirm.SetMessage("Turbo", "150");
			var answers = new List<bool>();
			confirm.onSelected = answers.Add;
			Engine.RunFrames(1);
			Assert.Equal("Buy Turbo for 150 coins?", confirm.GetComponentsInChildren<Text>().First().text);
			// Button 1 answers true and button 0 answers false, reported in the order tapped.
			Tap(confirm.InternalButtonAry[1].Btn);
			Tap(confirm.InternalButtonAry[0].Btn);
			Assert.Equal(new[] { true, false }, answers);

			var number = Open<NumberPopPanel>("NumberPopPanel");
			// With a unit price of 25, the slider at 4 plus one tap on button [1][1] makes 5,
			// priced 5 × 25 = 125. After 250 is typed the price reads 250, which is 10 × 25.
			// Another tap does not go past 10, which is the quantity confirmed by button [0][0].
			number.SetData(Sprite.Create("frag", 10, 10), 1, 10, 25);
			Engine.RunFrames(1);
			var picked = new List<int>();
			number.onSelected = (ok, qty) => picked.Add(qty);
			number.GetComponentInChildren<Slider>().value = 4;
			Tap(number.InternalButtonAry[1][1].Btn);
			Text price = number.transform.Find("Price").GetComponent<Text>();
			Assert.Equal("125", price.text);
			number.GetComponentInChildren<InputField>().Type("250");
			Assert.Equal("250", price.text);
			Tap(number.InternalButtonAry[1][1].Btn);
			Tap(number.InternalButtonAry[0][0].Btn);
			Assert.Equal(new[] { 10 }, picked);
			Assert.Equal("frag", number.transform.Find("Thumb/Icon").GetComponent<Image>().sprite.name);
		}

		[Fact]
		public void PopupsAnswerOnRespondedAndQueueBehindEachOther()
		{
			var items = Open<ItemMessagePopup>("ItemMessagePopup");
			// The predicate decides per index which of the three cells stays active; here index 1
			// is hidden.
			items.SetItems(3, (idx, cell) => idx != 1);
			Assert.Equal(new[] { true, false, true }, items.transform.Find("Items").Cast<Transform>().Select(t => t.gameObject.activeSelf));

			var answers = new List<PopupPanel.ResponseEnum>();
			PopupPanel confirm = PopupController.AddConfirmPopup("T", "Sell?", "YES", "NO");
			// A message popup added with Queue waits inactive behind the open confirm popup.
			PopupPanel queued = PopupController.AddMessagePopup("T", "Sold", "OK", PopupController.PopupActionEnum.Queue);
			confirm.onResponded = answers.Add;
			queued.onResponded = answers.Add;
			Engine.RunFrames(1);
			Assert.False(queued.gameObject.activeSelf);
			Assert.Equal("Sell?", confirm.transform.Find("Message").GetComponent<Text>().text);

			// Button 1 on the confirm popup answers No and releases the queued popup.
			// IsShowingPopup stays true until the queued popup answers Ok, and each response is
			// reported once, in order.
			Tap(confirm.ButtonList[1]);
			Engine.RunFrames(1);
			Assert.True(queued.gameObject.activeSelf);
			Assert.True(PopupController.IsShowingPopup);
			Tap(queued.ButtonList[0]);
			Engine.RunFrames(1);
			Assert.Equal(new[] { PopupPanel.ResponseEnum.No, PopupPanel.ResponseEnum.Ok }, answers);
			Assert.False(PopupController.IsShowingPopup);
		}

		[Fact]
		public void PanelEntersAndLeavesLayerByLayerRaisingEachEventOnce()
		{
			var main = (MainPanelView)ui.GetPanelView(MainUIController.PanelViewID.Main);
			RalmeroAnimationController controller = main.GetComponentInChildren<RalmeroAnimationController>();
			var moved = new[] { new GameObject("A"), new GameObject("B"), new GameObject("C") };
			var anims = moved.Select(go =>
			{
				var anim = new GameObject("Anim" + go.name).AddComponent<RalmeroCustomLinearAnimation>();
				Set(anim, "animatedGO", go);
				// Each animation moves its object 10 along x with intervalTime 0.2 on a linear
				// curve. It moves forward on enter and back to 0 on leave.
				Set(anim, "stateAry", new[] { AnimationStates.AtReverseAnimationEnd, AnimationStates.AtAnimationEnd });
				Set(anim, "intervalTime", 0.2f);
				Set(anim, "targetPosDelta", new Vector3(10, 0, 0));
				anim.CustomAnimationPath = AnimationCurve.Linear(0, 0, 1, 1);
				return anim;
			}).ToArray();
			// Layer 0 holds one animation and layer 1 holds two, so layer 1 starts only after
			// layer 0 ends.
			controller.LayeredAnimations[0, 0] = anims[0];
			controller.LayeredAnimations[1, 0] = anims[1];
			controller.LayeredAnimations[1, 1] = anims[2];
			int entered = 0, left = 0;
			main.OnEnterAnimComplete += () => entered++;
			main.OnLeaveAnimComplete += () => left++;

			main.PlayViewEnterAnimation();
			// At 0.15 s only the layer 0 object is partway. By 0.35 s it has reached 10 and both
			// layer 1 objects have moved by the same amount.
			Engine.RunFor(0.15f);
			Assert.InRange(moved[0].transform.localPosition.x, 1f, 9f);
			Assert.Equal(new[] { 0f, 0f }, moved.Skip(1).Select(m => m.transform.localPosition.x));
			Engine.RunFor(0.2f);
			Assert.Equal(10f, moved[0].transform.localPosition.x);
			Assert.True(moved[1].transform.localPosition.x > 0 && moved[1].transform.localPosition.x == moved[2].transform.localPosition.x);
			// IsPanelShown turns true only once every layer has finished.
			Assert.False(main.IsPanelShown);
			Engine.RunFor(0.5f);
			Assert.True(main.IsPanelShown);
			main.PlayViewLeaveAnimation(null);
			Engine.RunFor(1f);
			Assert.Equal(new[] { 0f, 0f, 0f }, moved.Select(m => m.transform.localPosition.x));
			// Three animations in two layers still raise each completion event exactly once.
			Assert.Equal((1, 1), (entered, left));
			Assert.False(main.IsPanelShown);
			Assert.Null(ui.GetPanelView(MainUIController.PanelViewID.Society));
		}

		[Fact]
		public void AConfirmPopupsMessageTakesItsSubstringsAfterItIsSet()
		{
			var pop = (ConfirmPopPanel)ui.AddPanelView(MainUIController.PanelViewID.ModPartConfirmPopPanel);
			Text message = pop.transform.Find("Message").GetComponent<Text>();
			// The text placed on the view before the frame runs becomes the format pattern, so
			// SetMessage fills {0} with 5.
			message.text = "Pay {0}?";
			Engine.RunFrames(1);
			pop.SetMessage("5");
			Assert.Equal("Pay 5?", message.text);
		}

		[Fact]
		public void TheAvatarMovesToThePositionGiven()
		{
			ui.BackgroundController.SetAvatarPosition(new Vector3(10, 20, 0));
			// Setting the same position twice leaves the avatar at that position rather than
			// offsetting it twice.
			ui.BackgroundController.SetAvatarPosition(new Vector3(10, 20, 0));
			Assert.Equal(new Vector3(10, 20, 0), ui.BackgroundController.transform.Find("Avatar").localPosition);
		}
	}
}
