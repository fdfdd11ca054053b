/*
 * Runs the part-upgrade screen: the player picks up to maxPartSelectNum inventory parts as fodder
 * for a target part, and the panel previews the resulting experience, level and cost. SetData must
 * run first. It loads the target's data and raw record, resets the selection, and fills the grid
 * through the caller's itemSetter, wiring each cell's tap and hold handlers. Taps reach
 * atPartFocused, which toggles the selection, keeps fodderExpSum and the labels in step, and
 * rebuilds the after-upgrade preview. The upgrade button, or ForceUpgrade, hands a copy of the
 * selected IDs to OnPartsSelected, and SortItems reorders the existing cells in place.
 */
using System;
using System.Collections.Generic;
using Ralmero.Localization;
using Ralmero.Util;
using UnityEngine;
using UnityEngine.UI;

public class PartUpgradePanel : UIPanelView
{
	public Action<int> onClickSort;

	[SerializeField]
	protected Slider expValueBar;

	protected PartsType type;

	protected EditablePartTypeEnum editablePartType;

	protected List<string> partInvsIDs;

	protected string targetPartId;

	[SerializeField]
	protected Image levelUpImage;

	private PartsData targetPartData;

	/// <summary>
	/// Cost per selected fodder part, looked up from the target's level in SetData. The displayed
	/// total is this value times the selection count.
	/// </summary>
	private int upgradeCost;

	/// <summary>
	/// Running total of fodderExp over the selected parts. It is added to on select, subtracted
	/// from on deselect, and reset by SetData.
	/// </summary>
	private int fodderExpSum;

	/// <summary>
	/// Raw stored record of the target part. UpdatePartDataAfter copies it and changes only exp to
	/// build the preview.
	/// </summary>
	private Dictionary<string, object> origPartDict;

	[SerializeField]
	private PartsDetailsBox partsDetailsAfter;

	[SerializeField]
	private ItemCellSetter partCellSetter;

	[SerializeField]
	private ScrollRectItemListener scrollRectItemListener;

	[SerializeField]
	private GridLayoutGroup gridLayoutGroup;

	protected string partIDFocused;

	protected int maxPartSelectNum = 5;

	/// <summary>
	/// A set, so each part ID counts at most once toward the selection limit.
	/// </summary>
	protected HashSet<string> partsIDsSelected = new HashSet<string>();

	public Action<List<string>> OnPartsSelected;

	protected RalmeroGeneralInterface cellContinaer
	{
		get
		{
			return interfaces[0];
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		FlurryTopManager.LogEnterPage("Edit", "Part Upgrade");
	}

	/// <summary>
	/// Rejections are checked in order: target already at max level, cell in use, then part locked.
	/// Each shows a popup and leaves the selection unchanged. Otherwise the tap toggles the part's
	/// selection.
	/// </summary>
	protected void atPartFocused(int idx, ItemCell item)
	{
		if (targetPartData.level >= targetPartData.maxLevel)
		{
			PopupController.AddMessagePopup(" ", RalmeroDynamicLocalizer.Get("PARTS_LEVEL_MAX"), string.Empty);
			return;
		}
		string text = partInvsIDs[idx];
		PartSelectCell partSelectCell = (PartSelectCell)item;
		if (partSelectCell.IsInUse())
		{
			PopupController.AddMessagePopup(" ", RalmeroDynamicLocalizer.Get("UNABLE_SELECT"), string.Empty);
			return;
		}
		if (GameLocalSaveManager.IsPartLocked(text))
		{
			PopupController.AddMessagePopup(" ", RalmeroDynamicLocalizer.Get("PARTS_LOCKED"), string.Empty);
			return;
		}
		PartsData partsData = GameDataManager.PlayerDataManager.GetPartsData(text);
		if (partsIDsSelected.Contains(text))
		{
			// Example: currentExp 40, maxExp 100, with fodder worth 30 and 20 selected, gives a
			// sum of 50, a bar at 0.9 and the label 90/100. Deselecting the 20 then gives 0.7 and
			// 70/100.
			partSelectCell.SetHighligh(false);
			partsIDsSelected.Remove(text);
			valueAry[0].text = partsIDsSelected.Count + "/" + maxPartSelectNum;
			valueAry[1].text = (upgradeCost * partsIDsSelected.Count).ToString();
			fodderExpSum -= partsData.fodderExp;
			float value = (float)(targetPartData.currentExp + fodderExpSum) / (float)targetPartData.maxExp;
			expValueBar.value = value;
			valueAry[2].text = targetPartData.currentExp + fodderExpSum + "/" + targetPartData.maxExp;
		}
		else
		{
			// The cap applies only to adding, so deselecting is always allowed.
			if (partsIDsSelected.Count >= maxPartSelectNum)
			{
				PopupController.AddMessagePopup(" ", RalmeroDynamicLocalizer.Get("UPGRADE_SLOT_FULL"), string.Empty);
				return;
			}
			partSelectCell.SetHighligh(true);
			partsIDsSelected.Add(text);
			valueAry[0].text = partsIDsSelected.Count + "/" + maxPartSelectNum;
			valueAry[1].text = (upgradeCost * partsIDsSelected.Count).ToString();
			fodderExpSum += partsData.fodderExp;
			// The ratio can exceed 1 when fodder overfills the level. The slider clamps it to its
			// range, while the label shows the raw sum.
			float value2 = (float)(targetPartData.currentExp + fodderExpSum) / (float)targetPartData.maxExp;
			expValueBar.value = value2;
			valueAry[2].text = targetPartData.currentExp + fodderExpSum + "/" + targetPartData.maxExp;
		}
		// The preview is rebuilt after every change. The upgrade button stays enabled only while
		// at least one part is selected.
		UpdatePartDataAfter(fodderExpSum);
		if (partsIDsSelected.Count > 0)
		{
			SetEnableUpgradeBtn(true);
		}
		else
		{
			SetEnableUpgradeBtn(false);
		}
		partIDFocused = text;
	}

	/// <summary>
	/// Copies the stored record so the original stays untouched, adds the fodder exp, and lets the
	/// parts data manager derive the level from the new exp. If the level would change, the preview
	/// compares the new data against the current data; otherwise it shows the current data alone.
	/// </summary>
	private void UpdatePartDataAfter(int addExp)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>(origPartDict);
		// Convert.ToInt32 accepts whatever convertible numeric type the stored exp value holds.
		dictionary["exp"] = Convert.ToInt32(origPartDict["exp"]) + addExp;
		PartsData partsData = GameDataManager.PartsDataManager.CreatePartsData(dictionary);
		if (targetPartData.level != partsData.level)
		{
			partsDetailsAfter.SetData(RalmeroDynamicLocalizer.Get(targetPartData.partsId), partsData, targetPartData);
			valueAry[3].text = partsData.level + "/" + partsData.maxLevel;
		}
		else
		{
			partsDetailsAfter.SetData(RalmeroDynamicLocalizer.Get(targetPartData.partsId), targetPartData, null);
			valueAry[3].text = targetPartData.level + "/" + targetPartData.maxLevel;
		}
		valueAry[3].text = partsData.level + "/" + partsData.maxLevel;
	}

	protected override void SetInternalBtns()
	{
		// Slot 0 is the upgrade button. It passes a copy of the selection, so later changes to the
		// set do not alter the list it handed out.
		internalButtonAry[0].onClick += delegate
		{
			AudioManager.PlaySFX(AudioManager.SFXEnum.GeneralBtnClick);
			if (OnPartsSelected != null)
			{
				OnPartsSelected(new List<string>(partsIDsSelected));
			}
		};
		// Adds the delegate that onClickSort holds at this moment. Assigning onClickSort
		// afterwards does not reach the sort button.
		internalButtonAry[1].onSubBtnClicked += onClickSort;
		base.SetInternalBtns();
	}

	protected override void Set()
	{
		// Disables the upgrade button instantly before base setup, so the panel opens with nothing
		// to upgrade.
		SetEnableUpgradeBtn(false, true);
		base.Set();
	}

	public void SetData(string _targetPartId, List<string> _partInvIds, Func<int, PartSelectCell, PartsData> itemSetter, Action setEndCallback)
	{
		// Resets the selection, the fodder total and the labels for a new target. setEndCallback
		// is passed on as the cell setter's completion delegate.
		partsIDsSelected.Clear();
		scrollRectItemListener.Reset();
		// Copies the list so changes made by the caller cannot shift the index-to-ID mapping that
		// the cell handlers rely on.
		partInvsIDs = new List<string>(_partInvIds);
		targetPartId = _targetPartId;
		targetPartData = GameDataManager.PlayerDataManager.GetPartsData(targetPartId);
		origPartDict = GameDataManager.PlayerDataManager.GetPlayerPart(targetPartId);
		valueAry[0].text = 0 + "/" + maxPartSelectNum;
		valueAry[1].text = "0";
		fodderExpSum = 0;
		// At max level the bar is hidden and the exp label keeps its previous text.
		if (targetPartData.level >= targetPartData.maxLevel)
		{
			expValueBar.gameObject.SetActive(false);
		}
		else
		{
			expValueBar.gameObject.SetActive(true);
			float value = (float)targetPartData.currentExp / (float)targetPartData.maxExp;
			expValueBar.value = value;
			valueAry[2].text = targetPartData.currentExp + "/" + targetPartData.maxExp;
		}
		valueAry[3].text = targetPartData.level + "/" + targetPartData.maxLevel;
		upgradeCost = GameDataManager.PartsDataManager.GetUpgradeCost(targetPartData.level);
		partCellSetter.SetItems(partInvsIDs.Count, delegate(int idx, ItemCell item)
		{
			PartSelectCell partSelectCell = (PartSelectCell)item;
			// itemSetter fills the cell and returns its PartsData, which is stored on the cell so
			// SortItems can compare cells later.
			PartsData obj = partSelectCell.PartsData = itemSetter(idx, partSelectCell);
			itemSetter(idx, partSelectCell);
			partSelectCell.SetupButtonListener(idx, HandleOnPartPicked, HandleOnPartDoubleClick, HandleOnPartHeld);
			return true;
		}, delegate
		{
			setEndCallback();
		});
		partsDetailsAfter.SetData(RalmeroDynamicLocalizer.Get(targetPartData.partsId), targetPartData, targetPartData);
		SetEnableUpgradeBtn(false);
	}

	public void SetOrderReversed(bool isPartOrderReversed)
	{
		// Changer state 0 marks reversed order and 1 marks normal order.
		int currentStateIndex = (!isPartOrderReversed) ? 1 : 0;
		internalButtonAry[1][0].RalmeroChangerAry[0].CurrentStateIndex = currentStateIndex;
	}

	/// <summary>
	/// Sorts indices rather than cells. It builds parallel lists of cell index and PartsData, sorts
	/// the indices with ComparePartData, optionally reverses them, and then moves each cell to its
	/// new sibling position. For example, a sorted order [2,0,1] puts cell 2 first. Only sibling
	/// order changes, so partInvsIDs and lookups by index keep their original mapping.
	/// </summary>
	public void SortItems(string _sortType, bool _isPartsOrderReverse)
	{
		SetOrderReversed(_isPartsOrderReverse);
		List<int> list = new List<int>();
		List<PartsData> playerPartDataList = new List<PartsData>();
		for (int i = 0; i < partCellSetter.ItemList.Count; i++)
		{
			PartSelectCell partSelectCell = (PartSelectCell)partCellSetter.ItemList[i];
			list.Add(i);
			playerPartDataList.Add(partSelectCell.PartsData);
		}
		scrollRectItemListener.Reset();
		// The grid layout is off during the moves and each cell is re-registered with the scroll
		// listener; both are restored after the loop.
		gridLayoutGroup.enabled = false;
		list.Sort(delegate(int x, int y)
		{
			return PartsDataManager.ComparePartData(playerPartDataList[x], playerPartDataList[y], _sortType);
		});
		if (_isPartsOrderReverse)
		{
			list.Reverse();
		}
		for (int j = 0; j < list.Count; j++)
		{
			ItemCell item = partCellSetter.GetItem(list[j]);
			item.rectTransform.SetSiblingIndex(j);
			ScrollRectItem component = item.GetComponent<ScrollRectItem>();
			component.HideContent();
			scrollRectItemListener.AddItem(component);
		}
		scrollRectItemListener.EnableItems();
		gridLayoutGroup.enabled = true;
	}

	/// <summary>
	/// Does the same as the upgrade button, without the click sound.
	/// </summary>
	public void ForceUpgrade()
	{
		if (OnPartsSelected != null)
		{
			OnPartsSelected(new List<string>(partsIDsSelected));
		}
	}

	public void SetEnableUpgradeBtn(bool _isEnable, bool _isAnimImmediate = false)
	{
		internalButtonAry[0].Btn.interactable = _isEnable;
		// Animation state 1 shows the enabled look and 0 the disabled look.
		int num = (!_isEnable) ? 0 : 1;
		if (_isAnimImmediate)
		{
			internalButtonAry[0].RalmeroAnimations[0].CurrentStateIndex = num;
		}
		else
		{
			internalButtonAry[0].RalmeroAnimations[0].RequestedStateIndex = num;
		}
	}

	/// <summary>
	/// Runs in three steps: a fade-in of 0.1 rising from y −170 to 0, a 0.3 delay, then a fade-out
	/// of 0.1 continuing to y 170. After that the image is deactivated.
	/// </summary>
	public void ShowLevelUpAnimation()
	{
		Color cFrom = new Color(1f, 1f, 1f, 0f);
		Color cTo = Color.white;
		Vector2 posFrom = new Vector2(0f, -170f);
		Vector2 posTo = Vector2.zero;
		Vector2 posEnd = new Vector2(0f, 170f);
		levelUpImage.gameObject.SetActive(true);
		levelUpImage.color = cFrom;
		levelUpImage.rectTransform.anchoredPosition = posFrom;
		TweenBridge.value(levelUpImage.gameObject, delegate(float val)
		{
			levelUpImage.color = Color.Lerp(cFrom, cTo, val);
			levelUpImage.rectTransform.anchoredPosition = Vector2.Lerp(posFrom, posTo, val);
		}, 0f, 1f, 0.1f).setOnComplete(delegate
		{
			TweenBridge.delayedCall(0.3f, (Action)delegate
			{
				TweenBridge.value(levelUpImage.gameObject, delegate(float val)
				{
					levelUpImage.color = Color.Lerp(cTo, cFrom, val);
					levelUpImage.rectTransform.anchoredPosition = Vector2.Lerp(posTo, posEnd, val);
				}, 0f, 1f, 0.1f).setOnComplete(delegate
				{
					levelUpImage.gameObject.SetActive(false);
				});
			});
		});
	}

	private void HandleOnPartPicked(int idx, ItemCell item)
	{
		AudioManager.PlaySFX(AudioManager.SFXEnum.PART_SELECT);
		atPartFocused(idx, item);
	}

	private void HandleOnPartDoubleClick(int arg1, ItemCell arg2)
	{
	}

	/// <summary>
	/// Holding a part clears its new flag on both the cell and the saved list, then opens a preview
	/// popup. The selection is not affected.
	/// </summary>
	private void HandleOnPartHeld(int idx, ItemCell item)
	{
		string text = partInvsIDs[idx];
		PartsData partsData = GameDataManager.PlayerDataManager.GetPartsData(text);
		if (GameLocalSaveManager.IsNewPart(partsData.id))
		{
			((PartSelectCell)item).SetNew(false);
			GameLocalSaveManager.RemoveNewParts(partsData.id);
			GameLocalSaveManager.SaveLastNewParts();
		}
		AddPartPreviewPopup(partsData);
	}

	public PartSelectCell GetPartCell(string str)
	{
		// Returns null when the ID is not in the current inventory list.
		int num = partInvsIDs.IndexOf(str);
		if (num == -1)
		{
			return null;
		}
		return (PartSelectCell)partCellSetter.GetItem(num);
	}

	private PartPreviewPopup AddPartPreviewPopup(PartsData partData)
	{
		// The popup is described by keyed entries: its type, the part data, a title built from the
		// part's localized type name, and the OK label.
		return (PartPreviewPopup)PopupController.AddPopup(new Dictionary<string, object>
		{
			{
				"TYPE",
				"PartPreview"
			},
			{
				"PART_DATA",
				partData
			},
			{
				"TITLE",
				string.Format(RalmeroDynamicLocalizer.Get("BUILD_FRAGMENT_TITLE"), RalmeroDynamicLocalizer.Get(partData.type.GetName()))
			},
			{
				"OK",
				RalmeroDynamicLocalizer.Get("OK")
			}
		});
	}
}
