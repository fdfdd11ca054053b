/// <summary>
/// A popup listing items, such as a decomposed part's materials (no popup of this program is one).
/// </summary>
public class ItemListPopup : PopupPanel
{
    public bool CanCancel = true;
}
