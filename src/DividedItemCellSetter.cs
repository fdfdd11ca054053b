using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cell list in sections: AddDivider puts a header cell (dividerPrefab) before the items added
/// after it. SetItems starts the list again, keeping only the headers added since the last batch
/// of items; AddItems appends. GetItem counts items only, not headers.
/// </summary>
public class DividedItemCellSetter : ItemCellSetter
{
    [SerializeField]
    protected ItemTextCell dividerPrefab;

    protected List<ItemCell> dividers = new List<ItemCell>();
    protected List<ItemCell> newDividers = new List<ItemCell>();

    public void AddDivider(ItemSetterDelegate onSetItemCell)
    {
        ItemCell divider = Instantiate(this.dividerPrefab, this.Container, false);
        divider.gameObject.SetActive(onSetItemCell(this.dividers.Count, divider));
        this.dividers.Add(divider);
        this.newDividers.Add(divider);
    }

    public override void SetItems(int count, ItemSetterDelegate onSetItemCell, System.Action onComplete = null)
    {
        foreach (ItemCell cell in this.itemList)
        {
            Destroy(cell.gameObject);
        }
        this.itemList.Clear();
        foreach (ItemCell divider in this.dividers.FindAll(d => !this.newDividers.Contains(d)))
        {
            Destroy(divider.gameObject);
            this.dividers.Remove(divider);
        }
        this.AddItems(count, onSetItemCell, onComplete);
    }

    public override void AddItems(int count, ItemSetterDelegate onSetItemCell, System.Action onComplete = null)
    {
        this.newDividers.Clear();
        for (int i = 0; i < count; i++)
        {
            ItemCell cell = Instantiate(this.cellPrefab, this.Container, false);
            this.itemList.Add(cell);
            cell.gameObject.SetActive(onSetItemCell(i, cell));
        }
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
