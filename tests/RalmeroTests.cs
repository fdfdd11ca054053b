/*
 * Tests for the Ralmero UI components, run in the same simulated scene. Components are built in
 * code, their serialized fields are filled through Set, and requested state or focus changes are
 * run forward with Engine.RunFor and checked. The tests cover state changers and how they pass a
 * state on, timed animations forward and in reverse, colour and audio state blending, the focusing
 * scroller with elastic bounds, the bounded and circular sliders, photo fitting, tweens, the
 * background cross-fade and the singleton base.
 */
using System.Collections.Generic;
using Ralmero;
using Ralmero.Animation;
using Ralmero.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class RalmeroTests : SceneTest
	{
		/// <summary>
		/// A straight-line curve, so an animation's progress equals the fraction of its interval
		/// that has passed and positions can be read from elapsed time.
		/// </summary>
		static readonly AnimationCurve Straight = AnimationCurve.Linear(0, 0, 1, 1);

		[Fact]
		public void ChangersSwitchStateAndPassItOn()
		{
			var shown = new GameObject("Shown");
			var enabler = Add<RalmeroGOEnableChanger>("Enabler");
			Set(enabler, "gameObjectAry", new[] { shown });
			Set(enabler, "enableStateAry", new[] { true, false });
			var tint = Add<Image>("Tint").gameObject.AddComponent<RalmeroImageColorChanger>();
			Set(tint, "colorStateAry", new[] { Color.white, Color.red });
			// The enabler passes its state to the tint changer, so setting one index updates both
			// components.
			Set(enabler, "nextChangerAry", new RalmeroChanger[] { tint });

			enabler.CurrentStateIndex = 1;
			// enableStateAry[1] is false, so state 1 deactivates the object; the tint takes index
			// 1 as well and turns red.
			Assert.False(shown.activeSelf);
			Assert.Equal(Color.red, tint.GetComponent<Image>().color);
			Assert.Equal(1, tint.CurrentStateIndex);

			enabler.CurrentStateIndex = 0;
			Assert.True(shown.activeSelf);
			Assert.Equal(Color.white, tint.GetComponent<Image>().color);
		}

		[Fact]
		public void LinearAnimationRunsForwardThenInReverseAndCallsBackOnce()
		{
			var moved = new GameObject("Moved");
			moved.transform.localPosition = new Vector3(10, 0, 0);
			var anim = Add<RalmeroCustomLinearAnimation>("Anim");
			Set(anim, "animatedGO", moved);
			Set(anim, "stateAry", new[] { AnimationStates.AtReverseAnimationEnd, AnimationStates.AtAnimationEnd });
			Set(anim, "intervalTime", 1f);
			Set(anim, "targetPosDelta", new Vector3(100, 0, 0));
			Set(anim, "targetScaleRatio", new Vector3(2, 2, 2));
			anim.CustomAnimationPath = Straight;
			// One frame runs before any request so the component has started with the object at x
			// = 10.
			Engine.RunFrames(1);

			int calls = 0;
			anim.AcceptSetRequestedStateIndex(1, () => calls++);
			Engine.RunFor(0.5f);
			// Halfway through the one-second interval, x is near 10 + 100 × 0.5 = 60, and it ends
			// at 110. Scale reaches the 2× ratio at the same time, and the callback fires once.
			Assert.InRange(moved.transform.localPosition.x, 55, 65);
			Engine.RunFor(0.6f);
			Assert.Equal(new Vector3(110, 0, 0), moved.transform.localPosition);
			Assert.Equal(new Vector3(2, 2, 2), moved.transform.localScale);
			Assert.Equal(1, calls);
			Assert.Equal(1, anim.CurrentStateIndex);

			anim.RequestedStateIndex = 1;
			Engine.RunFor(0.2f);
			// Requesting the state that is already current leaves the object where it is.
			Assert.Equal(new Vector3(110, 0, 0), moved.transform.localPosition);

			anim.RequestedStateIndex = 0;
			Engine.RunFor(0.25f);
			// The reverse run goes back along the same line: a quarter of the way in, x is near
			// 110 - 25 = 85, and it ends at the starting 10.
			Assert.InRange(moved.transform.localPosition.x, 80, 95);
			Engine.RunFor(1f);
			Assert.Equal(new Vector3(10, 0, 0), moved.transform.localPosition);
			Assert.Equal(0, anim.CurrentStateIndex);
		}

		[Fact]
		public void ColourDynamicBlendsAllOrOnlyAlphaOrOnlyRgb()
		{
			var image = Add<Image>("Overlay");
			image.color = new Color(1, 0, 0, 1);
			var fade = image.gameObject.AddComponent<RalmeroImageColorDynamic>();
			fade.Graphics.Add(image);
			// Three states: opaque red, an alpha-only change to 0.2, and an RGB-only change to
			// green. Each has a 0.5 s interval and a straight curve.
			var states = new[] { (new Color(1, 0, 0, 1), false, false), (new Color(0, 0, 0, 0.2f), false, true), (new Color(0, 1, 0, 0.5f), true, false) };
			foreach (var (color, rgbOnly, alphaOnly) in states)
			{
				fade.StateColors.Add(color);
				fade.IsStateChangeRGBOnly.Add(rgbOnly);
				fade.IsStateChangeAplhaOnly.Add(alphaOnly);
				fade.IntervalTimes.Add(0.5f);
				fade.AnimCurves.Add(Straight);
				fade.AnimStates.Add(AnimationStates.AtAnimationEnd);
			}
			fade.CurrentStateIndex = 0;

			bool done = false;
			fade.AcceptSetRequestedStateIndex(1, () => done = true);
			Engine.RunFor(0.25f);
			// Going to the alpha-only state keeps red's RGB; alpha falls from 1 towards 0.2 and is
			// near 0.6 at the halfway point.
			Assert.InRange(image.color.a, 0.45f, 0.75f);
			Engine.RunFor(0.5f);
			Assert.True(done);
			Assert.True(new Color(1, 0, 0, 0.2f) == image.color);

			fade.RequestedStateIndex = 2;
			Engine.RunFor(0.75f);
			// The RGB-only state turns the colour green but keeps alpha at the 0.2 set before.
			Assert.True(new Color(0, 1, 0, 0.2f) == image.color);

			fade.RequestedStateIndex = 0;
			Engine.RunFor(0.75f);
			// State 0 changes all four channels, so the colour goes back to opaque red.
			Assert.True(new Color(1, 0, 0, 1) == image.color);
		}

		[Fact]
		public void ReverseLoopingStateKeepsLoopingAndCallsBackOnce()
		{
			var image = Add<Image>("Glow");
			var glow = image.gameObject.AddComponent<RalmeroImageColorDynamic>();
			glow.Graphics.Add(image);
			// State 1 is ReverseAnimate, so after reaching black the colour keeps swinging back
			// and forth instead of stopping.
			foreach (var (color, state) in new[] { (Color.white, AnimationStates.AtAnimationEnd), (Color.black, AnimationStates.ReverseAnimate) })
			{
				glow.StateColors.Add(color);
				glow.IsStateChangeRGBOnly.Add(false);
				glow.IsStateChangeAplhaOnly.Add(false);
				glow.IntervalTimes.Add(0.5f);
				glow.AnimCurves.Add(Straight);
				glow.AnimStates.Add(state);
			}
			glow.CurrentStateIndex = 0;

			int calls = 0;
			glow.AcceptSetRequestedStateIndex(1, () => calls++);
			Engine.RunFor(1.25f);
			// After 1.25 s, 2.5 intervals, the colour is between black and white rather than
			// settled at either. The callback has still fired only once.
			Assert.InRange(image.color.r, 0.2f, 0.8f);
			Assert.Equal(1, calls);
		}

		[Fact]
		public void ChangersLinkedInACycleTakeTheStateOnce()
		{
			var first = Add<Image>("First").gameObject.AddComponent<RalmeroImageColorChanger>();
			var second = Add<Image>("Second").gameObject.AddComponent<RalmeroImageColorChanger>();
			Set(first, "colorStateAry", new[] { Color.white, Color.red });
			Set(second, "colorStateAry", new[] { Color.white, Color.blue });
			// first lists itself and second, and second lists first. A state passed around this
			// loop is applied once per changer and does not recurse forever.
			Set(first, "nextChangerAry", new RalmeroChanger[] { second, first });
			Set(second, "nextChangerAry", new RalmeroChanger[] { first });

			first.CurrentStateIndex = 1;
			Assert.Equal(Color.red, first.GetComponent<Image>().color);
			Assert.Equal(Color.blue, second.GetComponent<Image>().color);
			second.CurrentStateIndex = 0;
			Assert.Equal(Color.white, first.GetComponent<Image>().color);
		}

		[Fact]
		public void LineAnimationMovesAndAudioPlaysTheStatesClip()
		{
			var moved = new GameObject("Moved");
			var line = Add<RalmeroCustomLineAnimation>("Line");
			Set(line, "animatedGO", moved);
			Set(line, "stateAry", new[] { AnimationStates.AtReverseAnimationEnd, AnimationStates.AtAnimationEnd });
			Set(line, "intervalTime", 0.5f);
			Set(line, "targetDelta", new Vector3(0, 40, 0));
			line.CustomAnimationPath = Straight;
			Engine.RunFrames(1);
			line.RequestedStateIndex = 1;
			Engine.RunFor(0.6f);
			// The line animation moves by targetDelta and, in reverse, back to the origin.
			Assert.Equal(new Vector3(0, 40, 0), moved.transform.localPosition);
			line.RequestedStateIndex = 0;
			Engine.RunFor(0.6f);
			Assert.Equal(Vector3.zero, moved.transform.localPosition);

			var source = Add<AudioSource>("Speaker");
			var audio = source.gameObject.AddComponent<RalmeroAudioSourceDynamic>();
			Set(audio, "audioSource", source);
			AudioClip open = AudioClip.Create("open", 1f);
			// The clip list is indexed by state: state 0 has no clip and state 1 plays open.
			audio.StateAudioClip.AddRange(new[] { null, open });
			audio.RequestedStateIndex = 1;
			Engine.RunFrames(1);
			Assert.Same(open, source.clip);
			Assert.True(source.isPlaying);
		}

		[Fact]
		public void ScrollerBringsItemsToTheFocusAndSwingerOffsetsItems()
		{
			var row = Add<RalmeroScroller>("Row");
			var mover = new GameObject("Mover");
			Set(row, "movers", new List<GameObject> { mover });
			for (int i = 0; i < 5; i++)
			{
				var item = new GameObject("Item" + i);
				item.transform.SetParent(row.transform, false);
				item.transform.localPosition = new Vector3(i * 100, 0, 0);
				row.Items.Add(item);
			}
			row.CurrentFocusButtonIndex = 2;
			// Focusing item 2 at once moves it to 0, where item 0 started. The mover shifts by the
			// same -200.
			Assert.Equal(Vector3.zero, row.Items[2].transform.localPosition);
			Assert.Equal(new Vector3(-200, 0, 0), mover.transform.position);

			int focused = 0;
			row.onItemFocused = () => focused++;
			row.RequestedFocusButtonIndex = 4;
			Engine.RunFor(1f);
			// Going from 2 to 4 covers two item spacings. After one second one spacing is left, so
			// item 4 is near x = 100.
			Assert.InRange(row.Items[4].transform.localPosition.x, 90, 110);
			Engine.RunFor(1.1f);
			Assert.Equal(Vector3.zero, row.Items[4].transform.localPosition);
			Assert.Equal(1, focused);
			Assert.Equal(4, row.CurrentFocusButtonIndex);

			var swinger = Add<RalmeroSwinger>("Swinger");
			swinger.Items.Add(mover);
			Set(swinger, "posSwingDelta", new Vector3(10, 0, 0));
			Engine.RunFrames(1);
			swinger.DelegatePosValue(0.5f);
			// Before this the mover is at -400: -200 from each focus change. Adding posSwingDelta
			// 10 × 0.5 gives -395.
			Assert.Equal(-395f, mover.transform.localPosition.x, 3);
		}

		/// <summary>
		/// Builds a scroller whose items sit at the given x positions, with one mover to follow it.
		/// </summary>
		static RalmeroScroller Row(GameObject mover, params float[] xs)
		{
			var row = Add<RalmeroScroller>("Row");
			Set(row, "movers", new List<GameObject> { mover });
			foreach (float x in xs)
			{
				var item = new GameObject("Item" + row.Items.Count);
				item.transform.SetParent(row.transform, false);
				item.transform.localPosition = new Vector3(x, 0, 0);
				row.Items.Add(item);
			}
			return row;
		}

		[Fact]
		public void ScrollerFocusTakesTheMovingTimeForEachItemSpacing()
		{
			var row = Row(new GameObject("Mover"), -50, 50, 150, 250);
			Set(row, "perItemMovingTime", 0.5f);
			int focused = 0;
			row.onItemFocused = () => focused++;
			// Item 2 moves from 150 to -50, where item 0 started. That is two 100-unit spacings at
			// 0.5 s each, so the focus ends between 0.8 s and 1.1 s.
			row.RequestedFocusButtonIndex = 2;
			Engine.RunFor(0.8f);
			Assert.Equal(0, focused);
			Engine.RunFor(0.3f);
			Assert.Equal(1, focused);
			Assert.Equal(new Vector3(-50, 0, 0), row.Items[2].transform.localPosition);
		}

		[Fact]
		public void ScrollerNewFocusTakesOverTheRunningOne()
		{
			var mover = new GameObject("Mover");
			var row = Row(mover, 0, 100, 200, 300, 400);
			int focused = 0;
			row.onItemFocused = () => focused++;
			row.RequestedFocusButtonIndex = 3;
			Engine.RunFor(1.5f);
			row.RequestedFocusButtonIndex = 1;
			Engine.RunFor(3f);
			// The move to item 3 is cut off and never calls back; only the focus on item 1 does.
			// The mover's total shift matches item 1's move of -100.
			Assert.Equal(1, focused);
			Assert.Equal(Vector3.zero, row.Items[1].transform.localPosition);
			Assert.Equal(-100f, mover.transform.position.x, 3);
		}

		[Fact]
		public void ScrollerResetTakesTheAddedItemsPositions()
		{
			var row = Row(new GameObject("Mover"), 0, 100);
			row.AcceptSet();
			row.SetItemsCount(4);
			row.AcceptReset();
			row.AcceptMoveItems(new Vector3(10, 0, 0));
			Assert.Equal(4, row.ItemsLogicalPos.Count);
			// Item 3 at 310 is 300 plus the 10 moved, so the positions of the added items carry on
			// the 100 spacing.
			Assert.Equal(new Vector3(310, 0, 0), row.Items[3].transform.localPosition);
		}

		[Fact]
		public void ScrollerMovesMoversByTheRowsDeltaWhateverTheItemsScale()
		{
			var mover = new GameObject("Mover");
			var row = Row(mover, 0, 100, 200);
			row.Items[0].transform.localScale = new Vector3(2, 2, 2);
			row.CurrentFocusButtonIndex = 2;
			// Item 0's 2× scale does not change the mover's shift; it still follows the row's -200
			// delta.
			Assert.Equal(new Vector3(-200, 0, 0), mover.transform.position);
		}

		[Fact]
		public void ElasticBoundPullsShownItemsBackAlongTheCurve()
		{
			var row = Add<RalmeroScroller>("Row");
			Set(row, "movers", new List<GameObject>());
			row.IsBounded = true;
			Set(row, "boundType", RalmeroScroller.BoundTypeEnum.ElasticBound);
			row.ElasticityOutsideStrictBoundary = AnimationCurve.Linear(0, 0, 1, 0.5f);
			for (int i = 0; i < 5; i++)
			{
				var item = new GameObject("Item" + i);
				item.transform.SetParent(row.transform, false);
				item.transform.localPosition = new Vector3(i * 100, 0, 0);
				row.Items.Add(item);
			}
			row.AcceptSet();

			row.AcceptMoveItems(new Vector3(50, 0, 0));
			// The logical position goes 50 past item 4's set position of 400. It is shown only 25
			// past, half the overshoot, as the curve's 0.5 at 1 gives.
			Assert.Equal(450f, row.ItemsLogicalPos[4].x, 3);
			Assert.Equal(425f, row.Items[4].transform.localPosition.x, 3);

			row.AcceptMoveItems(new Vector3(100, 0, 0));
			// Logical 500 is 400 + 100, not 450 + 100: each move is measured from the positions
			// taken at AcceptSet. The 100 overshoot is shown as 50.
			Assert.Equal(500f, row.ItemsLogicalPos[4].x, 3);
			Assert.Equal(450f, row.Items[4].transform.localPosition.x, 3);
		}

		[Fact]
		public void SliderKeepsItsBoundsAndReportsZeroToOne()
		{
			var slider = Add<Slider>("Slider");
			// The slider object stays inactive while the bounds are set, so the component is
			// enabled only once its fields are filled.
			slider.gameObject.SetActive(false);
			var bounded = slider.gameObject.AddComponent<RalmeroSlider>();
			Set(bounded, "slider", slider);
			Set(bounded, "slidersLowerBound", 0.2f);
			Set(bounded, "slidersUpperBound", 0.8f);
			slider.gameObject.SetActive(true);
			var reports = new List<float>();
			bounded.OnValueChange = reports.Add;

			slider.value = 0.5f;
			Assert.Equal(0.5f, reports[reports.Count - 1], 3);
			slider.value = 0.1f;
			Assert.Equal(0.2f, slider.value, 3);
			// Values are held within 0.2 to 0.8 and reported as (value - 0.2) / 0.6. So 0.5
			// reports 0.5; 0.1 is raised to 0.2 and reports 0; 0.95 is lowered to 0.8 and reports
			// 1.
			Assert.Equal(0f, reports[reports.Count - 1], 3);
			slider.value = 0.95f;
			Assert.Equal(0.8f, slider.value, 3);
			Assert.Equal(1f, reports[reports.Count - 1], 3);
			bounded.Value = 0.5f;
			Assert.Equal(0.5f, slider.value, 3);
		}

		[Fact]
		public void CircularSliderMapsQuadrantsClockwiseAndTheRing()
		{
			var dial = Add<RalmeroCircularSlider>("Dial");
			Set(dial, "circleSquare", Rect("Outer", dial.transform, new Vector2(200, 200)));
			Set(dial, "internalCircleSquare", Rect("Inner", dial.transform, new Vector2(100, 100)));
			// The outer radius is 100 and the inner 50, so points at 75 lie in the ring. The value
			// runs clockwise from the top: top 0, right 0.25, bottom 0.5, left 0.75.
			var expected = new[] { (new Vector2(0, 75), 0f), (new Vector2(75, 0), 0.25f), (new Vector2(0, -75), 0.5f), (new Vector2(-75, 0), 0.75f) };
			foreach (var (pos, value) in expected)
			{
				dial.CalculateValue(pos, out bool inRing, out float v);
				Assert.True(inRing);
				Assert.Equal(value, v, 3);
			}
			// (10, 10) is about 14 from the centre, inside the inner circle, and (0, 150) is
			// outside the outer one, so neither counts as in the ring.
			dial.CalculateValue(new Vector2(10, 10), out bool inside, out _);
			dial.CalculateValue(new Vector2(0, 150), out bool outside, out _);
			Assert.False(inside);
			Assert.False(outside);
		}

		[Fact]
		public void CircularSliderRingHoldsWhenTheSquaresAreOffTheOrigin()
		{
			var dial = Add<RalmeroCircularSlider>("Dial");
			RectTransform outer = Rect("Outer", dial.transform, new Vector2(200, 200)), inner = Rect("Inner", dial.transform, new Vector2(100, 100));
			outer.localPosition = inner.localPosition = new Vector3(0, 40, 0);
			Set(dial, "circleSquare", outer);
			Set(dial, "internalCircleSquare", inner);
			// Measured from the squares' centre at (0, 40), the point is about 85 away, still
			// between 50 and 100.
			dial.CalculateValue(new Vector2(75, 0), out bool inRing, out _);
			Assert.True(inRing);
		}

		[Fact]
		public void PhotoFrameFitsTheSpriteTurningItWhenOrientationsDiffer()
		{
			var photo = Add<RalmeroPhotoFrame>("Photo");
			Set(photo, "frame", Rect("Frame", photo.transform, new Vector2(300, 400)));
			var holder = Rect("Holder", photo.transform, Vector2.zero).gameObject.AddComponent<Image>();
			Set(photo, "spriteHolder", holder);

			photo.FrameSprite(Sprite.Create("portrait", 100, 200));
			// The portrait sprite fits the 300×400 frame at min(300/100, 400/200) = 2×, giving
			// 200×400 with no turn.
			Assert.Equal(new Vector2(200, 400), holder.rectTransform.sizeDelta);
			Assert.Equal(0f, holder.rectTransform.localEulerAngles.z, 3);

			photo.FrameSprite(Sprite.Create("landscape", 200, 100));
			Assert.Equal(new Vector2(400, 200), holder.rectTransform.sizeDelta);
			// The landscape sprite is turned 90° so its long side runs along the frame's height.
			// Its unturned size scales by min(400/200, 300/100) = 2 to 400×200.
			Assert.Equal(90f, holder.rectTransform.localEulerAngles.z, 3);
			Assert.Equal("landscape", holder.sprite.name);
		}

		[Fact]
		public void TweensRunOnTheClockAndCompleteOnce()
		{
			var go = new GameObject("Tweened");
			RectTransform rect = Rect("Moved", go.transform, Vector2.zero);
			float value = -1;
			int valueDone = 0, moveDone = 0, rotateDone = 0, delayed = 0;
			TweenBridge.value(go, v => value = v, 0, 10, 1).setOnComplete(() => valueDone++);
			TweenBridge.move(rect, new Vector3(100, 0, 0), 0.5f).setOnComplete(() => moveDone++);
			TweenBridge.rotate(go, new Vector3(0, 0, 90), 0.5f).setOnComplete(() => rotateDone++);
			TweenBridge.delayedCall(0.3f, () => delayed++);

			Engine.RunFor(0.25f);
			// The value tween goes 0 to 10 over one second, so it is near 2.5 at 0.25 s. The 0.3 s
			// delayed call has not fired yet.
			Assert.InRange(value, 2, 3);
			Assert.Equal(0, delayed);
			Engine.RunFor(1f);
			// A second extra second past every end lets the counts show that no completion fires
			// more than once.
			Engine.RunFor(1f);
			Assert.Equal(10f, value);
			Assert.Equal(new Vector2(100, 0), rect.anchoredPosition);
			Assert.Equal(90f, go.transform.localEulerAngles.z, 2);
			Assert.Equal((1, 1, 1, 1), (valueDone, moveDone, rotateDone, delayed));
		}

		[Fact]
		public void BackgroundCrossFadesToTheNewSpriteAndCallsBack()
		{
			Host.BootScene.AddManagers();
			UIBackgroundController bg = Host.BootScene.AddUI().BackgroundController;
			Image main = bg.MainBG;
			Image overlay = bg.transform.Find("ChangeBG").GetComponent<Image>();
			Image avatar = bg.transform.Find("Avatar").GetComponent<Image>();

			bool calledBack = false;
			// The new sprite goes on the main image at once, while the overlay shows the old Main
			// sprite and fades out over it.
			bg.SetMainBG(Sprite.Create("new", 10, 10), () => calledBack = true);
			Assert.Equal("new", main.sprite.name);
			Assert.Equal("Main", overlay.sprite.name);
			Assert.True(overlay.gameObject.activeSelf);
			Engine.RunFor(0.15f);
			Assert.InRange(overlay.color.a, 0.3f, 0.7f);
			Engine.RunFor(0.3f);
			// When the fade ends, the overlay is hidden and the callback has run.
			Assert.False(overlay.gameObject.activeSelf);
			Assert.True(calledBack);

			bg.SetAvatarVisible(false);
			Assert.False(avatar.gameObject.activeSelf);
			bg.SetAvatarVisible(true);
			Assert.True(avatar.gameObject.activeSelf);
		}

		/// <summary>
		/// The second component's Awake finds an instance already established, so Current stays on
		/// the first one.
		/// </summary>
		class FirstWins : RalmeroSingleton<FirstWins>
		{
			public static FirstWins Current => instance;
			void Awake() => EstablishRalmeroSingleton(this);
		}

		[Fact]
		public void SingletonKeepsTheFirstInstance()
		{
			var first = Add<FirstWins>("First");
			Add<FirstWins>("Second");
			Assert.Same(first, FirstWins.Current);
		}
	}
}
