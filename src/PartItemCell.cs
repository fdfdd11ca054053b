using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A cell showing a part, a part fragment or a material: its icon, grade star and text (a
/// quantity). A tap raises the listener with the cell's index.
/// </summary>
public class PartItemCell : ItemCell
{
    public enum ItemType
    {
        part,
        frag,
        mat
    }

    [SerializeField]
    protected Image rankImage;

    [SerializeField]
    protected Text text;

    [SerializeField]
    protected Image iconCoverImg;

    [SerializeField]
    protected Button button;

    protected int index;
    protected Action<int, ItemCell> onClick;

    public ItemType Type { get; set; }

    /// <summary>The cover drawn over the icon (a body's sticker).</summary>
    public Image IconCoverImg { get { return this.iconCoverImg; } }

    public Sprite rank
    {
        get { return this.rankImage.sprite; }
        set { this.rankImage.sprite = value; }
    }

    public string Text
    {
        get { return this.text.text; }
        set { this.text.text = value; }
    }

    public void SetupButtonListener(int _idx, Action<int, ItemCell> _onClick)
    {
        this.index = _idx;
        if (this.onClick == null)
        {
            this.button.onClick.AddListener(() => this.onClick(this.index, this));
        }
        this.onClick = _onClick;
    }
}
