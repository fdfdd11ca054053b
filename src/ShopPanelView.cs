/*
 * Drives the shop panel. It logs a page entry each time the panel is enabled. It keeps a row of
 * package cells under the scroll view's content in step with a requested count. It greys out the
 * Parts button. It also forwards a shop choice to OnClickPanelButton, either as a parsed package
 * type or as a raw index. The cell list is reused between SetupPackageTable calls, so cells are
 * created or destroyed only for the difference in count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Ralmero.UI;
using Ralmero.Utils;
using Ralmero.Localization;
using Ralmero.Sound;
using Ralmero.Farm;
using Ralmero.Shop;

public class ShopPanelView : UIPanelView
{
	#region IDXENUM
	/// <summary>
	/// These values index ButtonList, counting up from Draw = 0, so Parts is 2 and Inventory is 4;
	/// reordering them changes which button DisableItemShop greys.
	/// </summary>
	public enum ButtonIdx
	{
		Draw = 0,
		Currency,
		Parts,
        Stamina,
        Inventory
    };
	#endregion

	[SerializeField]
	private ScrollRect scrollRect;
	[SerializeField]
	private UITableCell packageCellPrefab;

	/// <summary>
	/// Holds the cells SetupPackageTable manages; being serialized, cells assigned in the inspector
	/// are counted and reused like created ones.
	/// </summary>
	[SerializeField]
	private List<UITableCell> packageCellList = new List<UITableCell>();

	#region Unity Functions
    private void OnClickDrawPackage(int idx)
    {
    }
	#endregion

	#region UIPanelView Implements

    protected override void OnEnable()
    {
        base.OnEnable();
        
        FlurryTopManager.LogEnterPage("Shop", "Type Select");
    }

    /// <summary>
    /// Leaves exactly numOfCell cells. For example, with 5 cells held, a call with 7 reuses 5 and
    /// instantiates 2, while a call with 3 reuses 3 and destroys the last 2.
    /// </summary>
    public void SetupPackageTable(int numOfCell)
    {
		RectTransform parentTransform = scrollRect.content;

		for (int i = 0; i < numOfCell; i++) {

			UITableCell cellView;
			if (i < packageCellList.Count) {
				cellView = packageCellList [i];
				// Clearing first keeps repeated setups from stacking a second click listener on a
				// reused cell.
				cellView.RemoveAllClickButtonListener ();
			}
			else {
				// Instatiate cell prefab and set origin
				cellView = Instantiate (packageCellPrefab);
				// Add to the cell list
				packageCellList.Add (cellView);
				// Setup parent
				cellView.transform.SetParent (parentTransform);
				// Scale reset
				cellView.transform.localScale = Vector3.one;
			}
            
            cellView.AddClickButtonListener ((idx) => 
                {
				    OnClickDrawPackage(idx);
			    });
		}

		// Trims from the end so the indices of the kept cells stay the same.
		while (packageCellList.Count > numOfCell) {
			Destroy (packageCellList[packageCellList.Count-1].gameObject);
			packageCellList.RemoveAt (packageCellList.Count-1);
		}
    }

	public void DisableItemShop()
	{
		// The item shop is the Parts button (PackageType.ITEM).
		ColorBlock tmpCB = ButtonList[(int)ButtonIdx.Parts].colors;
		tmpCB.normalColor = Color.gray;
		ButtonList [(int)ButtonIdx.Parts].colors = tmpCB;

        // Also tints every Image under the button, because the ColorBlock change only affects the
        // button's normal tint.
        Image[] buttonImages = ButtonList[(int)ButtonIdx.Parts].GetComponentsInChildren<Image>();

        foreach (Image image in buttonImages)
        {
            image.color = Color.gray;
        }
    }

    public void SelectShop(string packageType)
    {
        // The parsed enum's integer value is sent on as the button index.
        StoreDataManager.PackageType type = Util.ParseTo<StoreDataManager.PackageType>(packageType);

        if (OnClickPanelButton != null)
        {
            OnClickPanelButton((int)type);
        }
    }

    public void ForceClickButtonEvent(int idx)
    {
        if (OnClickPanelButton != null)
        {
            OnClickPanelButton(idx);
        }
    }
	#endregion
}
