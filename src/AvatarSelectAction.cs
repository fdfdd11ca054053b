using System.Collections.Generic;
using UnityEngine;

using HutongGames.PlayMaker;

/// <summary>
/// The AvatarSelect state: gives the avatar panel the avatars (Resources/Data/Avatars, with their
/// unlock rules) and the player's current one; a selected avatar is set on the game server, then
/// the state machine goes BACK.
/// </summary>
[ActionCategory("GameUI")]
public class AvatarSelectAction : FsmStateAction
{
    public override void OnEnter()
    {
        AvatarSelectPanel avatarPanel = (AvatarSelectPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.AvatarSelect);
        var avatars = (Dictionary<string, object>)MiniJSON.Json.Deserialize(Resources.Load<TextAsset>("Data/Avatars").text);
        Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        foreach (string id in avatars.Keys)
        {
            sprites[id] = ResourcesManager.GetIcon(id);
        }
        avatarPanel.SetData(avatars, sprites, GameDataManager.PlayerDataManager.AvatarId);
        avatarPanel.onCharacterSelected = (string _avatarId) => PlayerAPIHandler.SetAvatar(_avatarId, (bool _success) =>
        {
            if (_success)
            {
                MainUIController.MenuPair.PlayerInfo.UpdateAvatarIcon(sprites[_avatarId]);
                MainUIController.Instance.MoveToAction("BACK");
            }
        });
        Finish();
    }
}
