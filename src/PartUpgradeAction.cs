using System.Collections.Generic;
using HutongGames.PlayMaker;
using Ralmero.Localization;

/// <summary>
/// The part upgrade page (state PartUpgrade): the part being modified, with the player's free
/// parts of its type as fodder. The sort button sorts them by a sort option of the type (the same
/// option again reverses the order). The picked fodder upgrade the part on the game server after
/// a confirm of the cost; the page then shows the part's new exp and level.
/// </summary>
[ActionCategory(ActionCategory.GameUI)]
public class PartUpgradeAction : CarEditGroupAction
{
    protected PartUpgradePanel partUpgradePanel;

    private int sortOptionIdx;

    private bool isOrderReversed;

    protected override void firstPageEntering()
    {
        partUpgradePanel = (PartUpgradePanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartUpgrade);
        partUpgradePanel.OnPartsSelected = atPartsSelected;
        partUpgradePanel.onClickSort = atSortClicked;
        partUpgradePanel.OnClickBackButton = pageBacked;
        sortOptionIdx = -1;
        setPanelData();
        partUpgradePanel.PlayViewEnterAnimation();

        base.firstPageEntering();
    }

    private void setPanelData()
    {
        List<string> fodderIds = GameDataManager.PlayerDataManager.GetFreeParts(partModifying.type);
        // Each cell is named after its part's item id.
        partUpgradePanel.SetData(partModifying.id, fodderIds, (_idx, _cell) =>
        {
            _cell.name = fodderIds[_idx];
            return GameDataManager.PlayerDataManager.GetPartsData(fodderIds[_idx]);
        }, () => { });
    }

    private void atSortClicked(int _optionIdx)
    {
        isOrderReversed = _optionIdx == sortOptionIdx && !isOrderReversed;
        sortOptionIdx = _optionIdx;
        partUpgradePanel.SortItems(PartsDataManager.GetPartSortOptions(partModifying.type)[_optionIdx], isOrderReversed);
    }

    private void atPartsSelected(List<string> _fodderIds)
    {
        int cost = GameDataManager.PartsDataManager.GetUpgradeCost(partModifying.level) * _fodderIds.Count;
        PopupPanel popupPanel = PopupController.AddConfirmPopup(
            string.Empty,
            string.Format(RalmeroDynamicLocalizer.Get("UPGRADE_CONFIRM_MSG"), _fodderIds.Count, cost),
            RalmeroDynamicLocalizer.Get("YES"),
            RalmeroDynamicLocalizer.Get("NO"),
            PopupController.PopupActionEnum.Queue
        );
        popupPanel.onResponded = _response =>
        {
            if (_response != PopupPanel.ResponseEnum.Yes)
                return;

            int level = partModifying.level;
            ServerCommManager.UpgradePart(partModifying.id, _fodderIds, (_isSuccess, _reply) =>
            {
                if (!_isSuccess)
                {
                    PopupController.AddErrorPopup(_reply);
                    return;
                }
                reloadPartModifying(_reply, () =>
                {
                    setPanelData();
                    if (partModifying.level > level)
                        partUpgradePanel.ShowLevelUpAnimation();
                });
            });
        };
    }
}
