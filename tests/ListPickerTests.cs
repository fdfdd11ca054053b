/*
 * Builds a horizontal button picker from scratch, wiring its private fields with Set as its prefab
 * would, and drives it with focus calls, taps and queued drags while the engine clock advances.
 * Buttons are found by world x, 360 being the front slot, so each test checks which entry sits in
 * front once an animation has had time to finish. Looping pickers add clones that map back to real
 * indices, and the focus callbacks record which indices were reported.
 */
using System.Collections.Generic;
using System.Linq;
using ListScrollerCollections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class ListPickerTests : SceneTest
	{
		/// <summary>A horizontal picker on the screen's middle, laid out as its prefab is: two template buttons 200 apart.</summary>
		static ListScroller BuildPicker(bool loop)
		{
			var canvas = new GameObject("Canvas");
			canvas.AddComponent<Canvas>();
			RectTransform list = Rect("List", canvas.transform, new Vector2(720, 300));
			// The object stays inactive while its components and private fields are wired and is
			// activated at the end, so Unity runs the components' Awake only once every field
			// below is set.
			list.gameObject.SetActive(false);
			var picker = list.gameObject.AddComponent<ListScroller>();
			RectTransform holder = Rect("Container", list, Vector2.zero);
			var container = holder.gameObject.AddComponent<ListScroller_ButtonContainer>();
			var templates = new List<RectTransform>();
			for (int i = 0; i < 2; i++)
			{
				RectTransform rect = Rect("Template" + i, holder, new Vector2(180, 180));
				// Templates sit at x 0 and 200; the tests read the same 200 step on screen, with
				// the front slot at x 360 and the next one to its right at 560.
				rect.anchoredPosition = new Vector2(i * 200, 0);
				var image = rect.gameObject.AddComponent<Image>();
				var label = Rect("Label", rect, new Vector2(180, 40)).gameObject.AddComponent<Text>();
				var button = rect.gameObject.AddComponent<Button>();
				var entry = rect.gameObject.AddComponent<ListScroller_Button>();
				Set(entry, "btn", button);
				Set(entry, "imgs", new List<Image> { image });
				Set(entry, "txts", new List<Text> { label });
				Set(entry, "shadows", new List<Shadow>());
				Set(entry, "highlightScale", 1.2f);
				Set(entry, "highlightMaxScale", 1.3f);
				Set(entry, "highlightTotalChangeTime", 0.2f);
				Set(entry, "highlightToMaxChangeTime", 0.1f);
				Set(entry, "dehighlightChangeTime", 0.1f);
				// The click is wired as a persistent listener that calls the entry's HandleOnClick
				// by name.
				button.onClick.AddPersistentListener(entry, "HandleOnClick");
				templates.Add(rect);
			}
			Set(container, "templateButtonRects", templates);
			Set(container, "perButtonMovingTime", 0.2f);
			Set(container, "focusAfterDraggingWaitTime", 0.1f);
			Set(container, "frictionAfterDragging", 20f);
			Set(container, "draggingSpeedLimit", 1f);
			Set(container, "slidingSpeedLimit", 5f);
			Set(container, "shortDragTime", 0.02f);
			Set(container, "slideMinDistance", 50f);
			Set(container, "dragMinSpeed", 1f);
			Set(container, "shortDragMaxFrameNum", 1);
			Set(container, "speedModification", 1f);
			RectTransform highlight = Rect("Highlight", list, new Vector2(200, 300));
			Set(picker, "highlightArea", highlight.gameObject.AddComponent<ListScroller_HighlightArea>());
			var visibility = Rect("Visibility", list, new Vector2(720, 300)).gameObject.AddComponent<ListScroller_VisibilityChangeArea>();
			RectTransform left = Rect("Left", visibility.transform, new Vector2(100, 300));
			// The side areas lie at x -310 and 310 within a 720-wide area, so each 100-wide band
			// ends at its edge: 310 + 50 = 360.
			left.anchoredPosition = new Vector2(-310, 0);
			RectTransform right = Rect("Right", visibility.transform, new Vector2(100, 300));
			right.anchoredPosition = new Vector2(310, 0);
			Set(visibility, "bottomArea", left);
			Set(visibility, "topArea", right);
			Set(picker, "visiblilityChangeArea", visibility);
			Set(picker, "buttonContainer", container);
			Set(picker, "isInfiniteLoopList", loop);
			list.gameObject.SetActive(true);
			return picker;
		}

		static List<ListScroller_ButtonData> Data(params string[] names) => names.Select(n => new ListScroller_ButtonData(n)).ToList();

		static void Tap(Component c) => ExecuteEvents.Execute(c.gameObject, new PointerEventData(), ExecuteEvents.pointerClickHandler);

		/// <summary>
		/// Finds the button whose world x is within one unit of x; First throws if no button is
		/// there.
		/// </summary>
		static ListScroller_Button At(ListScroller picker, float x) => picker.GetButtonsAndClones().First(b => Mathf.Abs(b.transform.position.x - x) < 1);

		[Fact]
		public void PickerFocusesAndSelectsFromItsData()
		{
			ListScroller picker = BuildPicker(false);
			var focused = new List<int>();
			var selected = new List<int>();
			picker.onButtonFocused = focused.Add;
			picker.onButtonSelected = selected.Add;
			picker.AcceptCreateButtons(Data("A", "B", "C", "D", "E"));
			Assert.Equal(new[] { "A", "B", "C", "D", "E" }, picker.GetButtonsAndClones().Select(b => b.Txts[0].text));

			picker.AcceptFocusButtonImmediately(2);
			Assert.Equal(2, picker.CurrentFocusRealButtonIndex);
			Assert.Equal("C", At(picker, 360).name);

			picker.AcceptFocusNextButton(false);
			Engine.RunFor(0.5f);
			Assert.Equal("D", At(picker, 360).name);
			picker.AcceptFocusButton(0);
			Engine.RunFor(1f);
			Assert.Equal("A", At(picker, 360).name);
			Assert.Equal(new[] { 2, 3, 0 }, focused);

			// Tapping the unfocused neighbour at 560 only brings B to the front; a selection is
			// reported only for the later tap on the focused button, as index 1.
			Tap(At(picker, 560).Btn);
			Engine.RunFor(0.5f);
			Assert.Equal("B", At(picker, 360).name);
			Assert.Empty(selected);
			Tap(At(picker, 360).Btn);
			Assert.Equal(new[] { 1 }, selected);
		}

		[Fact]
		public void LoopingPickerClonesItsButtonsAndMapsThemToTheRealOnes()
		{
			ListScroller picker = BuildPicker(true);
			picker.AcceptCreateButtons(Data("A", "B", "C"));
			List<ListScroller_Button> buttons = picker.GetButtonsAndClones();
			Assert.Equal(6, buttons.Count);
			Assert.Equal(new[] { 0, 1, 2, 0, 1, 2 }, buttons.Select(b => picker.ButtonContainer.RetrieveRealButtonIndex(b)));

			picker.AcceptFocusButtonImmediately(0);
			picker.AcceptFocusNextButton(true);
			Engine.RunFor(0.5f);
			// From A, the call with true ends on C, real index 2, so the move wraps past the start
			// of the list.
			Assert.Equal(2, picker.CurrentFocusRealButtonIndex);
			Assert.Equal("C", At(picker, 360).name);
			// IndexLoop is expected to give 4 for (7, 3, 1) and, stepping below zero, 6 for (7, 0,
			// -1).
			Assert.Equal((4, 6), (Ralmero.Math.MathGeneral.IndexLoop(7, 3, 1), Ralmero.Math.MathGeneral.IndexLoop(7, 0, -1)));
		}

		[Fact]
		public void FlingSlidesThenSnapsToTheNearestButton()
		{
			ListScroller picker = BuildPicker(true);
			var focused = new List<int>();
			picker.onButtonFocused = focused.Add;
			picker.AcceptCreateButtons(Data("A", "B", "C"));
			picker.AcceptFocusButtonImmediately(0);
			focused.Clear();

			Input.QueueDrag(new Vector2(360, 640), new Vector2(-450, 0), 3);
			Engine.RunFrames(5);
			Engine.RunFor(2.5f);
			ListScroller_Button front = At(picker, 360);
			Assert.Equal("B", front.name);
			Assert.True(front.IsClone);
			Assert.Equal(new[] { 1 }, focused);
			// The front clone is expected at the highlightScale of 1.2 set on the templates, to
			// three decimals.
			Assert.Equal(1.2f, front.transform.localScale.x, 3);

			// This drag starts at y 100 instead of the first drag's 640, and B must stay in front.
			Input.QueueDrag(new Vector2(360, 100), new Vector2(-450, 0), 3);
			Engine.RunFor(1f);
			Assert.Equal("B", At(picker, 360).name);
		}

		[Fact]
		public void AFlingDuringTheWaitAfterAnInterruptedSlideSlidesToItsEnd()
		{
			ListScroller picker = BuildPicker(true);
			var focused = new List<int>();
			picker.onButtonFocused = focused.Add;
			picker.AcceptCreateButtons(Data("A", "B", "C", "D", "E", "F"));
			picker.AcceptFocusButtonImmediately(0);
			focused.Clear();

			Input.QueueDrag(new Vector2(360, 640), new Vector2(-450, 0), 3);
			// The second drag comes nine frames after the first, while the picker is still
			// settling; only one focus change may be reported.
			Engine.RunFrames(9);
			Input.QueueDrag(new Vector2(360, 640), new Vector2(-450, 0), 3);
			Engine.RunFor(2f);
			Assert.Single(focused);
		}

		[Fact]
		public void FocusGoesToTheNearestOfSeveralClones()
		{
			ListScroller picker = BuildPicker(true);
			picker.AcceptCreateButtons(Data("A"));
			picker.AcceptFocusButtonImmediately(0);
			picker.AcceptFocusNextButton(true);
			Engine.RunFor(0.5f);
			picker.AcceptFocusNextButton(true);
			Engine.RunFor(0.5f);
			ListScroller_Button front = At(picker, 360);
			// With one real entry every slot holds A or a clone; after two moves the front is a
			// clone at index 2 or more, and refocusing index 0 must keep that same clone rather
			// than move to another A.
			Assert.True(picker.GetButtonsAndClones().IndexOf(front) >= 2);

			picker.AcceptFocusButton(0);
			Engine.RunFor(0.5f);
			Assert.Same(front, At(picker, 360));
		}

		[Fact]
		public void ADehighlightedButtonFadesBackFromItsShineColor()
		{
			ListScroller picker = BuildPicker(false);
			picker.AcceptCreateButtons(Data("A", "B"));
			ListScroller_Button a = picker.GetButtonsAndClones()[0];
			Set(a, "shineColor", Color.red);
			picker.AcceptFocusButtonImmediately(0);
			Engine.RunFor(0.5f);
			Assert.True(a.Imgs[0].color == Color.red);

			a.Highlight(false);
			Engine.RunFrames(2);
			// Red has green 0 and white has green 1, so a green strictly between them two frames
			// in shows a fade rather than a jump; half a second later the image must be plain
			// white.
			Assert.InRange(a.Imgs[0].color.g, 0.01f, 0.99f);
			Engine.RunFor(0.5f);
			Assert.True(a.Imgs[0].color == Color.white);
		}
	}
}
