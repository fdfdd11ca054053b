using System;
using HutongGames.PlayMaker;

/// <summary>
/// The social group's tab header (SocialGroupPanel) in each of the group's states: a tab click
/// moves to that tab's state; the header shows the selected tab and the friend count against the
/// player's friend limit.
/// </summary>
[ActionCategory("GameUI")]
public class SocialTabsAction : SocialGroupAction
{
    protected override void firstPageEntering()
    {
        SocialGroupPanel groupPanel = (SocialGroupPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.SocialGroup);
        groupPanel.OnClickTab = handleOnClickTab;
        groupPanel.ChangeSelectedTab(currentTab);
        GameDataManager.SocialManager.UpdateFirendList((bool _isSuccess) =>
        {
            if (groupPanel != null)
            {
                groupPanel.SetFriendLimit(GameDataManager.SocialManager.FriendList.Count, Convert.ToInt32(GameDataManager.PlayerDataManager.BasicData["friendLimit"]));
            }
        });
        base.firstPageEntering();
    }
}
