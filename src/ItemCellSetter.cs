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
        for (int i = 0; i < count; i++)
        {
            if (i == this.itemList.Count)
            {
                this.itemList.Add(Instantiate(this.cellPrefab, this.Container, false));
            }

            ItemCell cell = this.itemList[i];
            cell.gameObject.SetActive(onSetItemCell(i, cell));
        }

        for (int i = count; i < this.itemList.Count; i++)
        {
            this.itemList[i].gameObject.SetActive(false);
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    public virtual ItemCell GetItem(int idx)
    {
        return this.itemList[idx];
    }
}
