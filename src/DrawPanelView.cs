using UnityEngine;

/// <summary>
/// The shop's draw packages (no state of this program shows it).
/// </summary>
public class DrawPanelView : UIPanelView
{
    [SerializeField]
    protected SelectableCell[] packageCells = new SelectableCell[0];

    public bool IsDrawPackageReady { get { return this.packageCells.Length > 0; } }

    public SelectableCell GetPackageCell(int _idx)
    {
        return this.packageCells[_idx];
    }
}
