/// <summary>
/// Panel that wraps a parts details box and passes lock, data and button-state calls through to it.
/// It forwards menu button indices to onMenuBtnsClicked, playing the click sound first for real
/// clicks.
/// </summary>
public class PartDetailPanel : UIPanelView 
{
    [UnityEngine.SerializeField]
    private PartsDetailsBox partsDetailsBox;
    public PartsDetailsBox PartsDetailsBox { get { return this.partsDetailsBox; } }

    public System.Action<int> onMenuBtnsClicked;
    public System.Action onPartsDetailsBoxCloseBtnClicked;

    protected override void OnEnable()
    {
        base.OnEnable();

        FlurryTopManager.LogEnterPage("Edit", "Part Detail");
    }

    protected override void Set()
    {
        // Replaces any earlier handler on the box, so each Set leaves exactly one.
        partsDetailsBox.onClickMenuButton = (btnIdx) =>
        {
            AudioManager.PlaySFX(global::AudioManager.SFXEnum.GeneralBtnClick);
            if (this.onMenuBtnsClicked != null)
                this.onMenuBtnsClicked(btnIdx);
        };
        base.Set();
    }

    /// <summary>
    /// Passes an empty string as the box's first value together with the part.
    /// </summary>
    public void SetStartingState(PartsData _partData)
    {
        this.partsDetailsBox.SetData(string.Empty, _partData);
    }

    public void LockPart(bool locked)
    {
        this.partsDetailsBox.LockParts(locked);
    }

    public void LockSellAndDecom(bool locked)
    {
        this.partsDetailsBox.LockSellAndDecom(locked);
    }

    /// <summary>
    /// Raises the same event as a real click but without the click sound.
    /// </summary>
    public void ForceMenuBtnsClicked(int btnIdx)
    {
        if (this.onMenuBtnsClicked != null)
            this.onMenuBtnsClicked(btnIdx);
    }

    public void ShowOrHideShellEditBtn(bool _isShow)
    {
        this.partsDetailsBox.SetButtonInteractable(global::PartsDetailsBox.MenuBtnIdx.ShellEdit, _isShow);
    }


}
