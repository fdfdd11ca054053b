using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wraps the game server's car customization calls. On success the part and the player's
/// currencies are copied from the reply before calling back; a refusal shows the error popup.
/// </summary>
public static class CustomizationAPIHandler
{
    /// <summary>
    /// Saves a body's sticker and colour; a sticker other than the body's current one is charged.
    /// </summary>
    public static void UpdateBodySticker(string _itemId, string _sticker, Color _color, Action<bool> _callback)
    {
        int rgb = (Mathf.RoundToInt(_color.r * 255f) << 16) | (Mathf.RoundToInt(_color.g * 255f) << 8) | Mathf.RoundToInt(_color.b * 255f);
        ServerCommManager.UpdateBodySticker(_itemId, _sticker, rgb, (_success, _reply) =>
        {
            if (!_success)
            {
                PopupController.AddErrorPopup(_reply).onResponded = _response => _callback(false);
                return;
            }
            Dictionary<string, object> data = (Dictionary<string, object>)_reply["data"];
            GameDataManager.PlayerDataManager.UpdateInfo((Dictionary<string, object>)data["info"]);
            GameDataManager.PlayerDataManager.UpdatePart((Dictionary<string, object>)data["part"]);
            _callback(true);
        });
    }
}
