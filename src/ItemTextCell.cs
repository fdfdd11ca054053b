using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A cell that only shows a text: the header of a section of a divided list.
/// </summary>
public class ItemTextCell : ItemCell
{
    [SerializeField]
    protected Text text;

    public string Text
    {
        get { return this.text.text; }
        set { this.text.text = value; }
    }
}
