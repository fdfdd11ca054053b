/*
 * Shows only the rows of a scroll list that lie near the visible window. A first visible index is
 * derived from the content's vertical offset and a fixed row height. hideIdxTop marks the last
 * hidden row above the window and hideIdxBot the last shown row below it. On each scroll, only
 * rows between the old and new bounds are shown or hidden. Items must be added in display order;
 * AddItem recomputes the bounds, while RemoveItem also reshows the rows inside them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ScrollRectItemListener : MonoBehaviour
{
	[SerializeField]
	protected ScrollRect targetScrollRect;

	[SerializeField]
	protected RectTransform contentHolder;

	[SerializeField]
	protected RectTransform cacheRectTransform;

	protected int itemShowCount;

	[SerializeField]
	protected int hideIdxTop;

	[SerializeField]
	protected int hideIdxBot;

	[SerializeField]
	protected List<ScrollRectItem> scrollRectItemList = new List<ScrollRectItem>();

	[SerializeField]
	protected float itemHeight = 118f;

	protected int extarHeiht;

	[SerializeField]
	protected int constraintCount = 1;

	[SerializeField]
	protected int showElasticity = 2;

	public virtual ScrollRect TargetScrollRect
	{
		get
		{
			return targetScrollRect;
		}
	}

	protected virtual void AddExtarHeiht(int val)
	{
		extarHeiht += val;
	}

	protected virtual void OnEnable()
	{
		if (targetScrollRect == null)
		{
			targetScrollRect = base.gameObject.GetComponent<ScrollRect>();
		}
		if (contentHolder == null)
		{
			contentHolder = targetScrollRect.content;
		}
		if (cacheRectTransform == null)
		{
			cacheRectTransform = (RectTransform)base.transform;
		}
		targetScrollRect.onValueChanged.AddListener(HandleOnScrollValueChanged);
	}

	protected virtual void OnDisable()
	{
		targetScrollRect.onValueChanged.RemoveListener(HandleOnScrollValueChanged);
	}

	public virtual void Reset()
	{
		scrollRectItemList.Clear();
		UpdateIndexs();
	}

	public virtual void AddItem(ScrollRectItem item)
	{
		scrollRectItemList.Add(item);
		UpdateIndexs();
	}

	public virtual void RemoveItem(ScrollRectItem item)
	{
		scrollRectItemList.Remove(item);
		UpdateIndexs();
		EnableItems();
	}

	protected virtual void DisableItem(int _idx)
	{
		// With no items, the bounds are left as they are.
		if (scrollRectItemList.Count == 0)
		{
			return;
		}
		// The new top bound is one before the index, clamped to -1..Count-1; the bottom bound lies
		// itemShowCount past it, capped at the last item.
		int num = Mathf.Max(-1, Mathf.Min(scrollRectItemList.Count - 1, _idx - 1));
		int num2 = Mathf.Min(scrollRectItemList.Count - 1, num + itemShowCount);
		// Only rows that cross a bound change state: moving the top bound from 2 to 4 hides rows 3
		// and 4.
		if (hideIdxTop < num)
		{
			for (int i = hideIdxTop + 1; i <= num; i++)
			{
				scrollRectItemList[i].HideContent();
			}
		}
		else if (hideIdxTop > num)
		{
			for (int j = num + 1; j <= hideIdxTop; j++)
			{
				scrollRectItemList[j].ShowContent();
			}
		}
		hideIdxTop = num;
		if (hideIdxBot < num2)
		{
			for (int k = hideIdxBot + 1; k <= num2; k++)
			{
				scrollRectItemList[k].ShowContent();
			}
		}
		else if (hideIdxBot > num2)
		{
			for (int l = num2 + 1; l <= hideIdxBot; l++)
			{
				scrollRectItemList[l].HideContent();
			}
		}
		hideIdxBot = num2;
	}

	public virtual void EnableItems()
	{
		for (int i = hideIdxTop + 1; i <= hideIdxBot; i++)
		{
			if (i >= 0 && i < scrollRectItemList.Count)
			{
				scrollRectItemList[i].ShowContent();
			}
		}
	}

	protected virtual int calculateIndex()
	{
		// Example: an offset of 354 with height 118 gives (3 - 1) * 1 = 2.
		return ((int)(contentHolder.anchoredPosition.y / itemHeight) - 1) * constraintCount;
	}

	protected virtual void UpdateIndexs()
	{
		// Window size in items: a 500-high view gives (int)(500 / 118 + 2) = 6 rows, times
		// constraintCount.
		itemShowCount = (int)(cacheRectTransform.rect.height / itemHeight + (float)showElasticity) * constraintCount;
		int num = calculateIndex();
		hideIdxTop = Mathf.Max(-1, Mathf.Min(scrollRectItemList.Count - 1, num - 1));
		hideIdxBot = Mathf.Min(scrollRectItemList.Count - 1, num + itemShowCount);
	}

	protected virtual void HandleOnScrollValueChanged(Vector2 pos)
	{
		DisableItem(calculateIndex());
	}
}
