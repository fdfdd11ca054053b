/*
 * A message popup that creates itemCount cells from the prefab under itemContainer; each cell
 * stays active only if the caller's setter returns true for its index.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemMessagePopup : MessagePopup
{
	public delegate bool ItemSetterDelegate( int idx, PartItemCell item );

	[SerializeField] private PartItemCell prefab_item_slot = null;
	[SerializeField] private Transform itemContainer = null;
	[SerializeField]private List<PartItemCell> itemList = null;
	
	public void SetItems(int itemCount, ItemSetterDelegate itemSetter)
	{
		// Each call starts a new list and does not destroy cells made by earlier calls.
		itemList = new List<PartItemCell>();

		for (int idx = 0; idx < itemCount; idx++)
		{
			var gosItem = Instantiate(prefab_item_slot) as PartItemCell;
			gosItem.transform.SetParent( itemContainer, false );
			itemList.Add( gosItem );

			gosItem.gameObject.SetActive(itemSetter( idx, gosItem ));
		}
	}
}
