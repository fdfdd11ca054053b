using System.Collections.Generic;
using HutongGames.PlayMaker;

/// <summary>
/// The Mails state: loads the friend list (to name the senders who are friends) and the mailbox,
/// fills the mail panel; a tapped mail is reported read to the game server and loses its new mark,
/// or, when it carries rewards, is redeemed: the rewards reach the player's data and the mail leaves.
/// </summary>
[ActionCategory("GameUI")]
public class MailsAction : FsmStateAction
{
    private MailsPanel mailsPanel;

    public override void OnEnter()
    {
        mailsPanel = (MailsPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.Mails);
        mailsPanel.OnClickSystemMail = HandleOnClickSystemMail;
        MainUIController.Instance.SetLoaderVisible(true);
        GameDataManager.SocialManager.UpdateFirendList((bool _friendsLoaded) => {
            PlayerAPIHandler.GetMailMessages((bool _isSuccess) => {
                MainUIController.Instance.SetLoaderVisible(false);
                if (_isSuccess && mailsPanel != null) {
                    mailsPanel.SetStartingData(GameDataManager.PlayerDataManager.MailIds, GameDataManager.PlayerDataManager.MailData);
                }
            });
        });
    }

    public override void OnExit()
    {
        MainUIController.Instance.SetLoaderVisible(false);
    }

    void HandleOnClickSystemMail(int _idx, ItemCell _cell)
    {
        List<string> mailIds = new List<string> { GameDataManager.PlayerDataManager.MailIds[_idx] };
        var payload = (Dictionary<string, object>)GameDataManager.PlayerDataManager.MailData[mailIds[0]]["payload"];
        if (payload.ContainsKey("rewards")) {
            PlayerAPIHandler.RedeemMail(mailIds, (bool _isSuccess, List<object> _rewards) => {
                if (_isSuccess && mailsPanel != null) {
                    mailsPanel.RemoveMail(_idx);
                }
            });
            return;
        }
        PlayerAPIHandler.ReadMail(mailIds, (bool _isSuccess, Dictionary<string, object> _reply) => {
            if (_isSuccess) {
                GameDataManager.PlayerDataManager.ReadMail(mailIds);
                ((MailCell)_cell).SetNew(false);
            } else {
                PopupController.AddErrorPopup(_reply);
            }
        });
    }
}
