using System;
using UnityEngine;

/// <summary>
/// A part's mod slots (no state of this program shows it: its PartMod state shows the part detail
/// and the mod confirm).
/// </summary>
public class PartModPanel : UIPanelView
{
    [SerializeField]
    protected ModeIndexButton[] modSlotButtons = new ModeIndexButton[0];

    public Action<int> onModSlotClicked;

    public ModeIndexButton[] ModSlotButtons { get { return this.modSlotButtons; } }

    /// <summary>
    /// Picks the slot as a click on it does.
    /// </summary>
    public void ForceModSlot(int _idx)
    {
        if (this.onModSlotClicked != null)
        {
            this.onModSlotClicked(_idx);
        }
    }
}
