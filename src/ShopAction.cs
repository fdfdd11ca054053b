using System.Collections.Generic;
using HutongGames.PlayMaker;

/// <summary>
/// The Shop state: the category menu. A category's button sends its event (eventsToSent, in
/// ShopPanelView.ButtonIdx order) once the menu has left; a category with no screen does nothing.
/// The item shop is greyed and closed until the player's level opens it (ITEM_SHOP).
/// </summary>
[ActionCategory("GameUI")]
public class ShopAction : FsmStateAction
{
    public FsmEvent[] eventsToSent;

    protected ShopPanelView shopPanel;

    public override void OnEnter()
    {
        shopPanel = (ShopPanelView)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.Shop);
        shopPanel.OnClickPanelButton = HandleOnClickPanelButton;
        if (!GameDataManager.SystemSettingManager.CheckFunctionUnlock("ITEM_SHOP"))
        {
            shopPanel.DisableItemShop();
        }
        MainUIController.Instance.SetMenuTitle("SHOP", true, false, true);
        shopPanel.PlayViewEnterAnimation();
        Finish();
    }

    private void HandleOnClickPanelButton(int _idx)
    {
        string eventName = eventsToSent[_idx].Name;
        if (!Fsm.ActiveState.Transitions.ContainsKey(eventName) ||
            (_idx == (int)ShopPanelView.ButtonIdx.Parts && !GameDataManager.SystemSettingManager.CheckFunctionUnlock("ITEM_SHOP")))
        {
            return;
        }
        List<MainUIController.PanelViewID> viewToHide = new List<MainUIController.PanelViewID> { MainUIController.PanelViewID.Shop };
        MainUIController.Instance.CreateChangePanelSubmission(eventName, viewToHide, ChangePanelSubmission.ChangeActionFlag.Default, null, null);
    }
}
