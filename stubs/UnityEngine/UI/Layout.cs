// Stand-in for Unity's UI layout system: layout elements report min/preferred sizes, and rects marked
// for rebuild have their ILayoutController components run once at the end of the frame.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface ILayoutElement
	{
		float minWidth { get; }
		float preferredWidth { get; }
		float minHeight { get; }
		float preferredHeight { get; }
	}

	public interface ILayoutController
	{
		void SetLayoutHorizontal();
		void SetLayoutVertical();
	}

	public interface ILayoutSelfController : ILayoutController { }
	public interface ILayoutGroup : ILayoutController { }

	[Serializable]
	public class RectOffset
	{
		[SerializeField] int m_Left, m_Right, m_Top, m_Bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { m_Left = left; m_Right = right; m_Top = top; m_Bottom = bottom; }
		public int left { get { return m_Left; } set { m_Left = value; } }
		public int right { get { return m_Right; } set { m_Right = value; } }
		public int top { get { return m_Top; } set { m_Top = value; } }
		public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
		public int horizontal => m_Left + m_Right;
		public int vertical => m_Top + m_Bottom;
	}

	public class LayoutElement : UIBehaviour, ILayoutElement
	{
		[SerializeField] float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1;
		public float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; LayoutRebuilder.MarkLayoutForRebuild((RectTransform)transform); } }
		public float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; LayoutRebuilder.MarkLayoutForRebuild((RectTransform)transform); } }
		public float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; LayoutRebuilder.MarkLayoutForRebuild((RectTransform)transform); } }
		public float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; LayoutRebuilder.MarkLayoutForRebuild((RectTransform)transform); } }
	}

	public static class LayoutUtility
	{
		/// <summary>The largest value the rect's active layout elements give for the axis (-1 means "not set"), or 0.</summary>
		static float Largest(RectTransform rect, Func<ILayoutElement, float> value)
		{
			float best = 0;
			if (rect == null) return 0;
			// Every active element counts here and the largest value wins. Unity first keeps only
			// the elements with the highest layoutPriority, so in Unity a LayoutElement can set a
			// size smaller than an Image's or a Text's, but not in this stub.
			foreach (ILayoutElement e in rect.GetComponents<ILayoutElement>())
			{
				if (e is Behaviour b && !b.isActiveAndEnabled) continue;
				best = Math.Max(best, value(e));
			}
			return best;
		}
		public static float GetMinSize(RectTransform rect, int axis) => axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect);
		public static float GetPreferredSize(RectTransform rect, int axis) => axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect);
		public static float GetMinWidth(RectTransform rect) => Largest(rect, e => e.minWidth);
		public static float GetMinHeight(RectTransform rect) => Largest(rect, e => e.minHeight);
		public static float GetPreferredWidth(RectTransform rect) => Math.Max(GetMinWidth(rect), Largest(rect, e => e.preferredWidth));
		public static float GetPreferredHeight(RectTransform rect) => Math.Max(GetMinHeight(rect), Largest(rect, e => e.preferredHeight));
	}

	public static class LayoutRebuilder
	{
		static readonly List<RectTransform> dirty = new List<RectTransform>();
		static bool hooked;

		public static void MarkLayoutForRebuild(RectTransform rect)
		{
			if (rect == null || dirty.Contains(rect)) return;
			dirty.Add(rect);
			if (!hooked) { hooked = true; Engine.OnEndOfFrame += Rebuild; }
		}

		public static void ForceRebuildLayoutImmediate(RectTransform rect)
		{
			dirty.Remove(rect);
			Run(rect);
		}

		static void Rebuild()
		{
			RectTransform[] rects = dirty.ToArray();
			dirty.Clear();
			foreach (RectTransform r in rects) Run(r);
		}

		static void Run(RectTransform rect)
		{
			if (rect == null || !rect.gameObject.activeInHierarchy) return;
			// Only the controllers on this rect run, and no layout input is gathered first.
			// Unity's rebuild also walks the rect's children and calculates their sizes before
			// setting them.
			ILayoutController[] controllers = rect.GetComponents<ILayoutController>();
			foreach (ILayoutController c in controllers) if (!(c is Behaviour b) || b.isActiveAndEnabled) c.SetLayoutHorizontal();
			foreach (ILayoutController c in controllers) if (!(c is Behaviour b) || b.isActiveAndEnabled) c.SetLayoutVertical();
		}
	}

	/// <summary>Places the active children in sibling order in rows of constraintCount cells, from the top left,
	/// each cellSize big with spacing between; placed again when (re-)enabled.</summary>
	public class GridLayoutGroup : UIBehaviour, ILayoutGroup
	{
		[SerializeField] Vector2 m_CellSize = new Vector2(100, 100), m_Spacing;
		[SerializeField] int m_ConstraintCount = 1;
		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Math.Max(1, value); } }
		protected override void OnEnable() => LayoutRebuilder.MarkLayoutForRebuild((RectTransform)transform);
		public void SetLayoutHorizontal()
		{
			int i = 0;
			foreach (Transform child in transform)
			{
				if (!child.gameObject.activeSelf || !(child is RectTransform rt)) continue;
				rt.sizeDelta = m_CellSize;
				rt.anchoredPosition = new Vector2(i % m_ConstraintCount * (m_CellSize.x + m_Spacing.x), -(i / m_ConstraintCount) * (m_CellSize.y + m_Spacing.y));
				i++;
			}
		}
		public void SetLayoutVertical() { }
	}
}
