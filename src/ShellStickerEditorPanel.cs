using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The body's sticker list: a button for each sticker the body takes. A tap picks a sticker
/// (onStickerPicked) and focuses it; the equipped (saved) sticker is marked. The panel buttons
/// (buttonList) lead to the editor's other pages.
/// </summary>
public class ShellStickerEditorPanel : UIPanelView
{
    [SerializeField]
    protected RectTransform stickerArea;

    [SerializeField]
    protected Button stickerTemplate;

    [SerializeField]
    protected Image colorPreview;

    public Action<string> onStickerPicked;

    protected readonly Dictionary<string, Button> stickerButtons = new Dictionary<string, Button>();

    protected string focusedSticker;

    protected string equippedSticker;

    /// <summary>
    /// The sticker shown as chosen.
    /// </summary>
    public string FocusedSticker
    {
        get { return this.focusedSticker; }
        set { this.focusedSticker = value; this.Mark(); }
    }

    /// <summary>
    /// The sticker the body has saved.
    /// </summary>
    public string EquippedSticker
    {
        get { return this.equippedSticker; }
        set { this.equippedSticker = value; this.Mark(); }
    }

    public void SetData(Dictionary<string, StickerResData> _stickers, string _equippedSticker, Color _color)
    {
        foreach (Button old in this.stickerButtons.Values)
        {
            Destroy(old.gameObject);
        }
        this.stickerButtons.Clear();
        this.stickerTemplate.gameObject.SetActive(false);
        foreach (string sticker in _stickers.Keys)
        {
            string id = sticker;
            Button button = Instantiate(this.stickerTemplate, this.stickerArea, false);
            button.name = id;
            button.gameObject.SetActive(true);
            button.onClick.AddListener(() =>
            {
                AudioManager.PlaySFX(AudioManager.SFXEnum.GeneralBtnClick);
                this.FocusedSticker = id;
                if (this.onStickerPicked != null)
                {
                    this.onStickerPicked(id);
                }
            });
            this.stickerButtons[id] = button;
        }
        this.colorPreview.color = _color;
        this.equippedSticker = _equippedSticker;
        this.FocusedSticker = _equippedSticker;
    }

    /// <summary>
    /// Each sticker's label: its id, with "*" for the equipped one and brackets for the focused one.
    /// </summary>
    protected void Mark()
    {
        foreach (KeyValuePair<string, Button> entry in this.stickerButtons)
        {
            string label = entry.Key + (entry.Key == this.equippedSticker ? " *" : string.Empty);
            entry.Value.GetComponentInChildren<Text>().text = entry.Key == this.focusedSticker ? "[" + label + "]" : label;
        }
    }
}
