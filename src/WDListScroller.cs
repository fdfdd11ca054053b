using System.Collections.Generic;
using ListScrollerCollections;

/// <summary>
/// The game's list picker: chooses looping per list, can play the button sound when the focus
/// changes, and while optimizing hides the buttons that are out of sight.
/// </summary>
public class WDListScroller : ListScroller
{
    public bool IsPlayBtnChangeSFX = true;

    protected bool isOptimizing;

    /// <summary>
    /// Creates the buttons, looping (with clones) or not. The last argument is not used by this
    /// list.
    /// </summary>
    public void AcceptCreateButtons(List<ListScroller_ButtonData> _buttonsData, bool _isLooping, int _unused)
    {
        this.isInfiniteLoopList = _isLooping;
        if (!this.isSet)
        {
            this.onButtonFocused += (int _idx) =>
            {
                if (this.IsPlayBtnChangeSFX)
                {
                    AudioManager.PlaySFX(AudioManager.SFXEnum.GeneralBtnClick);
                }
            };
        }
        this.AcceptCreateButtons(_buttonsData);
    }

    public void StartAllOptimizations()
    {
        this.isOptimizing = true;
    }

    public void StopAllOptimizations()
    {
        this.isOptimizing = false;
        foreach (ListScroller_Button button in this.GetButtonsAndClones())
        {
            button.gameObject.SetActive(true);
        }
    }

    protected void LateUpdate()
    {
        if (!this.isOptimizing)
        {
            return;
        }
        foreach (ListScroller_Button button in this.GetButtonsAndClones())
        {
            button.gameObject.SetActive(button.IsVisible);
        }
    }
}
