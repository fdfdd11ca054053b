using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop offer of a part or its fragments: the item (icon, grade, quantity) and the part's details.
/// </summary>
public class StorePartCell : StoreCell
{
    [SerializeField]
    protected PartItemCell itemCell;

    [SerializeField]
    protected PartsDetailsBox detailsBox;

    [Tooltip("The details box's name text.")]
    [SerializeField]
    protected Text partName;

    public PartItemCell ItemCell { get { return this.itemCell; } }

    public PartsDetailsBox DetailsBox { get { return this.detailsBox; } }

    public string PartName { get { return this.partName.text; } }
}
