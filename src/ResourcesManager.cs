using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's art by id (avatar and item icons under Resources/Icons), the parts' model
/// resources and the stickers of each body model (Resources/Data/Stickers).
/// </summary>
public static class ResourcesManager
{
    /// <summary>
    /// A part's model resource: its material.
    /// </summary>
    public class PartsResource
    {
        public Material mat;
    }

    public static Sprite GetIcon(string _id)
    {
        return Resources.Load<Sprite>("Icons/" + _id);
    }

    public static void GetIcon(string _id, Action<Sprite> _callback)
    {
        _callback(GetIcon(_id));
    }

    /// <summary>
    /// The stickers a body model takes, by sticker id (none for a model the table does not list).
    /// </summary>
    public static Dictionary<string, StickerResData> GetStickerResList(string _resId)
    {
        Dictionary<string, StickerResData> stickers = new Dictionary<string, StickerResData>();
        Dictionary<string, object> table = (Dictionary<string, object>)MiniJSON.Json.Deserialize(Resources.Load<TextAsset>("Data/Stickers").text);
        object list;
        if (table.TryGetValue(_resId, out list))
        {
            foreach (KeyValuePair<string, object> sticker in (Dictionary<string, object>)list)
            {
                Dictionary<string, object> data = (Dictionary<string, object>)sticker.Value;
                stickers[sticker.Key] = new StickerResData { target = (string)data["target"], texture = (string)data["texture"] };
            }
        }
        return stickers;
    }

    /// <summary>
    /// Loads the resource at _path for the model part _target and calls back with it (art is a
    /// placeholder: a material named by its path).
    /// </summary>
    public static void LoadPartsResource(string _target, string _path, Action<PartsResource> _callback)
    {
        _callback(new PartsResource { mat = new Material { name = _path } });
    }
}
