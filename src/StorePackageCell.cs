using Ralmero.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop package: its lines (what it gives, sizes before and after, limits), their icons, and a
/// promotion flag (-1: none, else a StoreDataManager.PromoFlag).
/// </summary>
public class StorePackageCell : StoreCell
{
    [SerializeField]
    protected Text[] subTexts = new Text[0];

    [SerializeField]
    protected Image[] subImages = new Image[0];

    [SerializeField]
    protected Text highlightText;

    protected int highlightFlag = -1;

    public Text[] SubTexts { get { return this.subTexts; } }

    public Image[] SubImages { get { return this.subImages; } }

    public int HighlightFlag
    {
        get { return this.highlightFlag; }
        set
        {
            this.highlightFlag = value;
            this.highlightText.gameObject.SetActive(value >= 0);
            this.highlightText.text = value >= 0 ? RalmeroDynamicLocalizer.Get(((StoreDataManager.PromoFlag)value).ToString()) : string.Empty;
        }
    }

    /// <summary>
    /// Shows the line (a line hidden for a package before is shown again).
    /// </summary>
    public void SubText(int _idx, string _text)
    {
        this.subTexts[_idx].text = _text;
        this.subTexts[_idx].enabled = true;
    }
}
