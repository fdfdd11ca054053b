/// <summary>
/// The parts of a type to fit to the car (no state of this program shows it): its cells, and the
/// equip and edit buttons (internal buttons 0 and 1).
/// </summary>
public class PartsSelectPanel : UIPanelView
{
    /// <summary>
    /// The cell of that part item, or null.
    /// </summary>
    public PartSelectCell GetPartCell(string _itemId)
    {
        foreach (PartSelectCell cell in this.GetComponentsInChildren<PartSelectCell>())
        {
            if (cell.PartsData != null && cell.PartsData.id == _itemId)
            {
                return cell;
            }
        }
        return null;
    }
}
