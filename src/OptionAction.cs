using System.Collections.Generic;
using UnityEngine;

using HutongGames.PlayMaker;

/// <summary>
/// The Option state: fills the Option panel with the player's name, id, version and saved options,
/// and hands its changes on: volumes to AudioManager, skip-dialog to the local save, a new name and
/// the Facebook link to the game server.
/// </summary>
[ActionCategory("GameUI")]
public class OptionAction : FsmStateAction
{
    protected OptionPanelView optionPanel;

    public override void OnEnter()
    {
        optionPanel = (OptionPanelView)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.Option);
        Dictionary<string, object> basicData = GameDataManager.PlayerDataManager.BasicData;
        Dictionary<string, object> credential = GameLocalSaveManager.GetPlayerCredential();
        optionPanel.SetData(basicData.ContainsKey("name") ? (string)basicData["name"] : string.Empty, credential != null ? (string)credential["playerId"] : string.Empty);
        optionPanel.SetVersion(Application.version);
        optionPanel.SetSkipDialog(GameLocalSaveManager.GetOptionData(GameLocalSaveManager.OptionKey.SKIP_DIALOG));
        optionPanel.SetFacebookConnectBtnLable(GameLocalSaveManager.HasFacebookAccess());
        optionPanel.onBGMVolumeChange = AudioManager.SetBGMVolume;
        optionPanel.onSFXVolumeChange = AudioManager.SetSFXVolume;
        optionPanel.onToggleSkipDialog = (bool _skip) => GameLocalSaveManager.SetOptionData(GameLocalSaveManager.OptionKey.SKIP_DIALOG, _skip);
        optionPanel.OnNameEdited = (string _name) => PlayerAPIHandler.RenamePlayer(_name, (bool _success) => { });
        optionPanel.OnClickFacebookConnectBtn = HandleOnClickFacebookConnect;
        Finish();
    }

    private void HandleOnClickFacebookConnect()
    {
        if (GameLocalSaveManager.HasFacebookAccess())
        {
            PlayerAPIHandler.DisconnectFacebook((bool _success, Dictionary<string, object> _data) => optionPanel.SetFacebookConnectBtnLable(GameLocalSaveManager.HasFacebookAccess()));
        }
        else
        {
            PlayerAPIHandler.ConnectFacebook(false, (bool _success, Dictionary<string, object> _data) => optionPanel.SetFacebookConnectBtnLable(GameLocalSaveManager.HasFacebookAccess()));
        }
    }
}
