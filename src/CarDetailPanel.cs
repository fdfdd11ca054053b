/// <summary>
/// Detail panel for a car with delete, revert-modification and set-as-main buttons, each switched
/// through a setter that changes interactability and animation state together. It also forwards car
/// name edits from the data display. Awake starts the delete button in its off state.
/// </summary>
public class CarDetailPanel : RaceCarDetailPanel
{
    /// <summary>
    /// Indices into internalButtonAry.
    /// </summary>
    protected const int ORDER_deleteBtn = 2;
    protected const int ORDER_revertBtn = 3;
    protected const int ORDER_mainCarBtn = 4;

    public System.Action<string> OnCarNameEdited;

    protected override void Set()
    {
        // This adds the delegate value held at the time Set runs, so handlers assigned to
        // OnCarNameEdited after Set do not reach the display.
        carDataDisplay.OnCarNameEdited += this.OnCarNameEdited;

        base.Set();
    }

    void Awake()
    {
        this.internalButtonAry[ORDER_deleteBtn].RalmeroAnimations[0].CurrentStateIndex = 0;
    }

    /// <summary>
    /// Immediate mode sets CurrentStateIndex directly; otherwise it only sets RequestedStateIndex.
    /// State 1 means enabled and 0 means disabled. The two setters below follow the same pattern.
    /// </summary>
    public void SetEnableDeleteCarBtn(bool _isEnable, bool _isAnimImmediate = false)
    {
        internalButtonAry[ORDER_deleteBtn].Btn.interactable = _isEnable;

        int tempIdx = _isEnable ? 1 : 0;

        if (_isAnimImmediate)
            internalButtonAry[ORDER_deleteBtn].RalmeroAnimations[0].CurrentStateIndex = tempIdx;
        else
            internalButtonAry[ORDER_deleteBtn].RalmeroAnimations[0].RequestedStateIndex = tempIdx;
    }

    public void SetEnableRevertCarModificationBtn(bool _isEnable, bool _isAnimImmediate = false)
    {
        internalButtonAry[ORDER_revertBtn].Btn.interactable = _isEnable;

        int tempIdx = _isEnable ? 1 : 0;

        if (_isAnimImmediate)
            internalButtonAry[ORDER_revertBtn].RalmeroAnimations[0].CurrentStateIndex = tempIdx;
        else
            internalButtonAry[ORDER_revertBtn].RalmeroAnimations[0].RequestedStateIndex = tempIdx;
    }

    public void SetEnableSetAsMainCarBtn(bool _isEnable, bool _isAnimImmediate = false)
    {
        this.internalButtonAry[ORDER_mainCarBtn].Btn.interactable = _isEnable;

        int tempIdx = _isEnable ? 1 : 0;

        if (_isAnimImmediate)
            this.internalButtonAry[ORDER_mainCarBtn].RalmeroAnimations[0].CurrentStateIndex = tempIdx;
        else
            this.internalButtonAry[ORDER_mainCarBtn].RalmeroAnimations[0].RequestedStateIndex = tempIdx;
    }

    public void DisableCarNameEdit()
    {
        carDataDisplay.SetCarNameEditActive(false);
    }
}
