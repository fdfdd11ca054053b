using UnityEngine;

/// <summary>
/// A part in the inventory: its icon (tinted with a body's colour) and one mark of used, new or
/// locked.
/// </summary>
public class PartSelectableCell : SelectableCell
{
    [SerializeField]
    protected GameObject usedMark;

    [SerializeField]
    protected GameObject newMark;

    [SerializeField]
    protected GameObject lockedMark;

    public void SetPartIcon(Sprite _icon, PartsData _partsData)
    {
        this.thumbnailImgs[0].gameObject.SetActive(true);
        this.thumbnailImgs[0].sprite = _icon;
        this.thumbnailImgs[0].color = _partsData is BodyData ? ((BodyData)_partsData).color : Color.white;
    }

    public void ChangePartStateToUsed()
    {
        this.ShowMark(this.usedMark);
    }

    public void ChangePartStateToNew()
    {
        this.ShowMark(this.newMark);
    }

    public void ChangePartStateToLocked()
    {
        this.ShowMark(this.lockedMark);
    }

    protected void ShowMark(GameObject _mark)
    {
        this.usedMark.SetActive(_mark == this.usedMark);
        this.newMark.SetActive(_mark == this.newMark);
        this.lockedMark.SetActive(_mark == this.lockedMark);
    }
}
