/*
 * Builds bare UI hierarchies by hand and checks three layout components: a scroll list that
 * switches rows on and off by where they sit against its viewport, a panel that sizes and scales
 * its target by screen resolution, and a fitter that copies a reference's layout size plus
 * padding. Each test sets the component up, then runs engine frames so its own updates apply
 * before asserting.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class LayoutTests : SceneTest
	{
		[Fact]
		public void ScrollingShowsOnlyTheRowsNearTheViewport()
		{
			RectTransform view = Rect("List", null, new Vector2(720, 600));
			var scroll = view.gameObject.AddComponent<ScrollRect>();
			RectTransform content = Rect("Content", view, new Vector2(720, 20 * 118));
			// Top-left anchor and pivot make a positive anchoredPosition.y move the content up, so
			// y = 118·n puts row n at the top of the 600-high view.
			content.anchorMin = new Vector2(0, 1); content.anchorMax = new Vector2(0, 1); content.pivot = new Vector2(0, 1);
			scroll.content = content;
			var listener = view.gameObject.AddComponent<ScrollRectItemListener>();
			var rows = new List<ScrollRectItem>();
			for (int i = 0; i < 20; i++)
			{
				var row = Rect("Row" + i, content, new Vector2(720, 118)).gameObject.AddComponent<ScrollRectItem>();
				listener.AddItem(row);
				rows.Add(row);
			}
			listener.EnableItems();
			Engine.RunFrames(1);

			// The content moves one row height per frame, so each frame sees a one-row scroll
			// rather than a single jump.
			for (int step = 1; step <= 10; step++)
			{
				content.anchoredPosition = new Vector2(0, step * 118);
				Engine.RunFrames(1);
			}
			// At y = 1180 the view spans 1180–1780, covering rows 10–15 (row 15 starts at 1770);
			// row 9, just above, is expected to stay active too, and rows 0–8 to be off.
			Assert.All(rows.Take(9), r => Assert.False(r.gameObject.activeSelf));
			Assert.All(rows.Skip(9).Take(7), r => Assert.True(r.gameObject.activeSelf));

			for (int step = 9; step >= 0; step--)
			{
				content.anchoredPosition = new Vector2(0, step * 118);
				Engine.RunFrames(1);
			}
			// Back at y = 0 the view covers rows 0–5, with row 6 just below kept active and rows
			// 7–15 turned off.
			Assert.All(rows.Take(7), r => Assert.True(r.gameObject.activeSelf));
			Assert.All(rows.Skip(7).Take(9), r => Assert.False(r.gameObject.activeSelf));
		}

		[Theory]
		[InlineData(720, 1180, 1f, 150f)]
		[InlineData(800, 1000, 0.8f, 100f)]
		public void AutoAdjustHeightFollowsTheScreenAspect(int width, int height, float scale, float expectedHeight)
		{
			// The resolution is set before the component exists, so UpdateHeight sees the theory's
			// screen size; the width stays 720 in both cases while scale and height change.
			Screen.SetResolution(width, height, true);
			var adjust = new GameObject("Panel").AddComponent<AutoAdjustHeight>();
			adjust.targetRectTransform = Rect("Target", adjust.transform, Vector2.zero);
			adjust.UpdateHeight();
			Assert.Equal(scale, adjust.targetRectTransform.localScale.x, 3);
			Assert.Equal(720f, adjust.targetRectTransform.sizeDelta.x, 3);
			Assert.Equal(expectedHeight, adjust.targetRectTransform.sizeDelta.y, 2);
		}

		[Fact]
		public void ReferenceSizeFitterSizesToTheReferencePlusPadding()
		{
			RectTransform parent = Rect("Panel", null, new Vector2(720, 1280));
			RectTransform reference = Rect("Label", parent, new Vector2(10, 10));
			var element = reference.gameObject.AddComponent<LayoutElement>();
			element.preferredWidth = 200; element.minHeight = 30; element.preferredHeight = 50;
			RectTransform frame = Rect("Frame", parent, new Vector2(10, 10));
			// The frame stays inactive while Set fills the private fields and the fit modes are
			// chosen, so the fitter is first enabled with all of them in place.
			frame.gameObject.SetActive(false);
			var fitter = frame.gameObject.AddComponent<ReferenceSizeFitter>();
			Set(fitter, "refRectTransform", reference);
			Set(fitter, "padding", new RectOffset(10, 10, 5, 5));
			fitter.horizontalFit = ReferenceSizeFitter.FitMode.PreferredSize;
			fitter.verticalFit = ReferenceSizeFitter.FitMode.MinSize;
			frame.gameObject.SetActive(true);
			Engine.RunFrames(1);
			// Preferred width 200 + 10 + 10 = 220; min height 30 + 5 + 5 = 40.
			Assert.Equal(new Vector2(220, 40), frame.sizeDelta);
			Assert.Equal(new Vector2(220, 40), frame.rect.size);

			element.preferredWidth = 300;
			// The change is on the reference's LayoutElement, so the frame is marked for rebuild
			// itself; the new width is 300 + 20 = 320.
			LayoutRebuilder.MarkLayoutForRebuild(frame);
			Engine.RunFrames(1);
			Assert.Equal(320f, frame.rect.width);
		}
	}
}
