using HutongGames.PlayMaker;

/// <summary>
/// The car room's part detail (state CarPart): the edited car's part of the picked type and its
/// menu. Upgrade and Mod open their pages (Mod only when the part's first mod slot takes a mod),
/// Shell edit (a body's only) the sticker editor; the part is fitted to the car, so it can't be
/// decomposed.
/// </summary>
[ActionCategory(ActionCategory.GameUI)]
public class PartDetailAction : CarEditGroupAction
{
    protected PartDetailPanel partDetailPanel;

    protected override void firstPageEntering()
    {
        partDetailPanel = (PartDetailPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartDetail);
        partDetailPanel.SetStartingState(partModifying);
        partDetailPanel.LockSellAndDecom(true);
        partDetailPanel.ShowOrHideShellEditBtn(editablePartType == EditablePartTypeEnum.body);
        partDetailPanel.PartsDetailsBox.SetButtonInteractable(PartsDetailsBox.MenuBtnIdx.Mod,
            partModifying.modSlots != null && GameDataManager.PartsDataManager.FindModMaterialList(partModifying, partModifying.modSlots[0].type) != null);
        partDetailPanel.onMenuBtnsClicked = atMenuBtnClicked;
        partDetailPanel.OnClickBackButton = pageBacked;
        partDetailPanel.PlayViewEnterAnimation();

        base.firstPageEntering();
    }

    private void atMenuBtnClicked(int _btnIdx)
    {
        switch ((PartsDetailsBox.MenuBtnIdx)_btnIdx)
        {
            case PartsDetailsBox.MenuBtnIdx.Upgrade:
                changeAction("UPGRADE", null, ChangePanelSubmission.ChangeActionFlag.Default);
                break;
            case PartsDetailsBox.MenuBtnIdx.Mod:
                changeAction("MOD", null, ChangePanelSubmission.ChangeActionFlag.Default);
                break;
            case PartsDetailsBox.MenuBtnIdx.ShellEdit:
                changeAction("STICKER", null, ChangePanelSubmission.ChangeActionFlag.Default);
                break;
        }
    }
}
