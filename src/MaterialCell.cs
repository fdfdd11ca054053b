/*
 * A selectable cell that shows a highlight label in its first text and a quantity in its second;
 * setting Quantity rewrites that text.
 */
using Ralmero;
using UnityEngine;
using UnityEngine.UI;

public class MaterialCell : SelectableCell
{
    protected int quantity;

    public string HighlightNo
    {
        set
        {
            txts[0].text = value;
        }
        get
        {
            return txts[0].text;
        }
    }

    public int Quantity
    {
        get
        {
            return quantity;
        }
        set
        {
            quantity = value;
            txts[1].text = quantity.ToString();
        }
    }
}
