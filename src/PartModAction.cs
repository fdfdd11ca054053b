using HutongGames.PlayMaker;

/// <summary>
/// The mod confirm over the part detail (state PartMod): the materials and coins the part's first
/// mod slot takes. Confirming mods the part on the game server; then the player's parts reload and
/// the detail shows the part again.
/// </summary>
[ActionCategory(ActionCategory.GameUI)]
public class PartModAction : CarEditGroupAction
{
    protected override void firstPageEntering()
    {
        ModPartConfirmPopPanel modPanel = (ModPartConfirmPopPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.ModPartConfirmPopPanel);
        modPanel.SetupPanelData(partModifying, partModifying.modSlots[0]);
        modPanel.onSelected = atSelected;
        modPanel.OnClickBackButton = pageBacked;
        modPanel.PlayViewEnterAnimation();

        base.firstPageEntering();
    }

    private void atSelected(bool _isConfirmed)
    {
        if (!_isConfirmed)
        {
            pageBacked();
            return;
        }
        ServerCommManager.ModPart(partModifying.id, 0, (_isSuccess, _reply) =>
        {
            if (!_isSuccess)
            {
                PopupController.AddErrorPopup(_reply).onResponded = _response => pageBacked();
                return;
            }
            reloadPartModifying(_reply, pageBacked);
        });
    }
}
