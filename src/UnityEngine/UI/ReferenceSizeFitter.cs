/*
 * Sizes its own RectTransform, per axis, to the min or preferred layout size of a separate
 * reference RectTransform plus padding. The layout system calls SetLayoutHorizontal and then
 * SetLayoutVertical; the horizontal call clears the tracker so both axes register their driven
 * properties afresh on each pass. Changing a fit mode, enabling or a size change requests a
 * rebuild, and disabling releases the driven properties.
 */
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[AddComponentMenu("Layout/Reference Size Fitter", 901)]
	[ExecuteInEditMode]
	[RequireComponent(typeof(RectTransform))]
	public class ReferenceSizeFitter : UIBehaviour, ILayoutController, ILayoutSelfController
	{
		public enum FitMode
		{
			Unconstrained = 0,
			MinSize = 1,
			PreferredSize = 2
		}

		[SerializeField]
		protected RectTransform refRectTransform;
		[SerializeField]
		protected RectOffset padding;

		[SerializeField]
		protected FitMode m_VerticalFit;

		[SerializeField]
		protected FitMode m_HorizontalFit;

		[NonSerialized]
		private RectTransform m_Rect;

		private DrivenRectTransformTracker m_Tracker;

		public FitMode horizontalFit
		{
			get
			{
				return m_HorizontalFit;
			}
			set
			{
				if (SetStruct(ref m_HorizontalFit, value)) SetDirty();
			}
		}

		private RectTransform rectTransform
		{
			get
			{
				if (m_Rect == null)
					m_Rect = GetComponent<RectTransform>();
				return m_Rect;
			}
		}

		public FitMode verticalFit
		{
			get
			{
				return m_VerticalFit;
			}
			set
			{
				if (SetStruct(ref m_VerticalFit, value)) SetDirty();
			}
		}

		protected override void OnDisable()
		{
			m_Tracker.Clear();
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
			base.OnDisable();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetDirty();
		}

		protected override void OnRectTransformDimensionsChange()
		{
			SetDirty();
		}

		protected void SetDirty()
		{
			if (!IsActive())
				return;
			LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
		}

		private void HandleSelfFittingAlongAxis(int axis)
		{
			FitMode fitting = (axis == 0 ? horizontalFit : verticalFit);
			// An unconstrained axis is neither driven nor resized.
			if (fitting == FitMode.Unconstrained)
			{
				return;
			}

			// Registers this axis's anchor max and size delta as driven by this component.
			m_Tracker.Add(this, rectTransform, (axis == 0 ? DrivenTransformProperties.AnchorMaxX : DrivenTransformProperties.AnchorMaxY) | (axis == 0 ? DrivenTransformProperties.SizeDeltaX : DrivenTransformProperties.SizeDeltaY));

			// Set size to min or preferred size
			Vector2 anchorMax = rectTransform.anchorMax;
			// Collapsing the anchors on this axis makes sizeDelta the absolute size. For example,
			// a reference preferred width of 200 with 10 padding on each side gives 220.
			anchorMax[axis] = rectTransform.anchorMin[axis];
			rectTransform.anchorMax = anchorMax;
			Vector2 vt = rectTransform.sizeDelta;
			if (fitting == FitMode.MinSize)
			{
				vt[axis] = LayoutUtility.GetMinSize(refRectTransform, axis) + (axis == 0 ? padding.horizontal : padding.vertical);
			}
			else
			{
				vt[axis] = LayoutUtility.GetPreferredSize(refRectTransform, axis) + (axis == 0 ? padding.horizontal : padding.vertical);
			}
			rectTransform.sizeDelta = vt;
			if (axis == 0)
			{
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransform.sizeDelta.x);
			}
			else
			{
				rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTransform.sizeDelta.y);
			}
		}

		public void SetLayoutHorizontal()
		{
			m_Tracker.Clear();

			HandleSelfFittingAlongAxis(0);

		}

		public void SetLayoutVertical()
		{
			HandleSelfFittingAlongAxis(1);
		}

		public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
		{
			// Returns true only when the value actually changes, and the setters request a rebuild
			// only then.
			if (currentValue.Equals(newValue)) return false;
			currentValue = newValue;
			return true;
		}
	}
}
