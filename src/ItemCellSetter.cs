using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills a container with cells cloned from a template: for each index in turn a setter fills a
/// cell and says whether it is shown. Cells are kept and reused by later calls; cells beyond the
/// count are hidden.
/// </summary>
public class ItemCellSetter : MonoBehaviour
{
    public delegate bool ItemSetterDelegate(int idx, ItemCell item);

    [SerializeField]
    protected ItemCell cellPrefab;

    [Tooltip("Parent of the cells; this object's transform when empty.")]
    [SerializeField]
    protected Transform container;

    protected List<ItemCell> itemList = new List<ItemCell>();

    public List<ItemCell> ItemList
    {
        get
        {
            return this.itemList;
        }
    }

    protected Transform Container
    {
        get
        {
            return this.container != null ? this.container : this.transform;
        }
    }

    public virtual void SetItems(int count, ItemSetterDelegate onSetItemCell, System.Action onComplete = null)
    {
        this.usedCount = 0;
        this.AddItems(count, onSetItemCell, onComplete);
    }

    public ItemCell GetItem(int idx)
    {
        return this.itemList[idx];
    }

    #region AddItems
    /// <summary>The cells the calls since the last SetItems have filled.</summary>
    protected int usedCount;

    /// <summary>
    /// Fills count more cells after those filled since the last SetItems; the setter's index
    /// starts at 0 for this batch.
    /// </summary>
    public virtual void AddItems(int count, ItemSetterDelegate onSetItemCell, System.Action onComplete = null)
    {
        int start = this.usedCount;
        this.usedCount += count;
        for (int i = 0; i < count; i++)
        {
            if (start + i == this.itemList.Count)
            {
                this.itemList.Add(Instantiate(this.cellPrefab, this.Container, false));
            }

            ItemCell cell = this.itemList[start + i];
            cell.gameObject.SetActive(onSetItemCell(i, cell));
        }

        for (int i = this.usedCount; i < this.itemList.Count; i++)
        {
            this.itemList[i].gameObject.SetActive(false);
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }
    #endregion
}
