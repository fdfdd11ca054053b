using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of a list that an ItemCellSetter fills; the subclasses hold what each kind of cell
/// shows.
/// </summary>
public class ItemCell : MonoBehaviour
{
    [SerializeField]
    protected Image iconImage;

    public Image IconImage { get { return this.iconImage; } }

    public Sprite icon
    {
        get { return this.iconImage.sprite; }
        set { this.iconImage.sprite = value; }
    }

    public RectTransform rectTransform { get { return (RectTransform)this.transform; } }
}
