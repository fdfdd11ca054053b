using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;

/// <summary>
/// The Main state: the main panel's Daily bonus button (buttonList 1) shows while today's bonus is
/// not collected; a tap collects it and lists the day's items in a popup. Free video (buttonList 3)
/// requests the rewarded-video placement.
/// </summary>
[ActionCategory("GameUI")]
public class MainAction : FsmStateAction
{
    private const int DAILY_BONUS_BUTTON = 1;
    private const int VIDEO_BUTTON = 3;
    private const string VIDEO_PLACEMENT = "freevideo";

    private MainPanelView mainPanel;

    public override void OnEnter()
    {
        mainPanel = null;
    }

    /// <summary>
    /// The start state is entered before its panel is made and before the login: the panel is
    /// taken once it is there, and the bonus asked for once the player's data is loaded.
    /// </summary>
    public override void OnUpdate()
    {
        if (mainPanel == null)
        {
            mainPanel = (MainPanelView)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.Main);
            if (mainPanel == null)
            {
                return;
            }
            mainPanel.OnClickPanelButton = HandleOnClickPanelButton;
            mainPanel.SetDailyBonusVisible(false);
        }
        if (GameDataManager.PlayerDataManager.BasicData.Count == 0)
        {
            return;
        }
        Finish();
        PlayerAPIHandler.GetDailyBonusData((bool _isSuccess) => {
            if (_isSuccess && mainPanel != null) {
                mainPanel.SetDailyBonusVisible(!Convert.ToBoolean(GameDataManager.PlayerDataManager.DailyBonusRecord["collected"]));
            }
        });
    }

    private void HandleOnClickPanelButton(int _idx)
    {
        if (_idx == DAILY_BONUS_BUTTON)
        {
            List<object> items = (List<object>)GameDataManager.PlayerDataManager.DailyBonusRecord["items"];
            PlayerAPIHandler.GetDailyBonusItem((bool _isSuccess) => {
                if (!_isSuccess) {
                    return;
                }
                ShowItems(items);
                if (mainPanel != null) {
                    mainPanel.SetDailyBonusVisible(false);
                }
            });
        }
        else if (_idx == VIDEO_BUTTON)
        {
            AdManager.RequestAd(VIDEO_PLACEMENT);
        }
    }

    /// <summary>The items ({type, qty}: a currency or a stamina type) in a message popup.</summary>
    private static void ShowItems(List<object> _items)
    {
        var data = new Dictionary<string, object> { { "TYPE", "ItemMessage" }, { "TITLE", "DAILY_BONUS" }, { "MSG", "DAILY_BONUS_ITEMS" } };
        ItemMessagePopup popup = (ItemMessagePopup)PopupController.AddPopup(data);
        popup.SetItems(_items.Count, (int _i, PartItemCell _cell) => {
            var item = (Dictionary<string, object>)_items[_i];
            string type = (string)item["type"];
            StoreDataManager.Currency currency;
            _cell.icon = Enum.TryParse(type, out currency) ? UIResourceManager.GetCurrencyIcon(currency) : UIResourceManager.GetStaminaIcon(Util.ParseTo<StaminaType>(type));
            _cell.Text = item["qty"].ToString();
            return true;
        });
    }
}
