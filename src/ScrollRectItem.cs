/*
 * Wraps a list row whose content object can be shown or hidden without deactivating the row
 * itself. The holder falls back to the row's own object when enabled, and CacheTransform fetches
 * the RectTransform once.
 */
using UnityEngine;

public class ScrollRectItem : MonoBehaviour
{
	[SerializeField]
	private GameObject contentHolder;

	[SerializeField]
	protected RectTransform cacheTransform;

	public virtual RectTransform CacheTransform
	{
		get
		{
			if (cacheTransform == null)
			{
				cacheTransform = (RectTransform)base.transform;
			}
			return cacheTransform;
		}
	}

	private void OnEnable()
	{
		if (contentHolder == null)
		{
			contentHolder = base.gameObject;
		}
	}

	public void ShowContent()
	{
		contentHolder.gameObject.SetActive(true);
	}

	public void HideContent()
	{
		contentHolder.gameObject.SetActive(false);
	}
}
