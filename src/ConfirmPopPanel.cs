/*
 * A yes/no popup whose message can take format arguments. SetMessage stores them and, if the panel
 * is already set, fills the text at once. Otherwise SetAutoLocalization fills them after the base
 * localization writes the text.
 */
using UnityEngine;

public class ConfirmPopPanel : PopPanel
{
    protected string[] subStringsToInsert;
    protected bool isSubstringsInserted = false;

    public System.Action<bool> onSelected;

    /// <summary>
    /// For example, the text "Delete {0}?" with ["Car A"] becomes "Delete Car A?".
    /// </summary>
    protected void insertSubStrings(string[] _subStringsToInsert)
    {
        // A null or empty array leaves the text as it is and does not count as inserted.
        if(_subStringsToInsert != null && _subStringsToInsert.Length > 0)
        {
            this.valueAry[0].text = string.Format(this.valueAry[0].text, _subStringsToInsert);
            this.isSubstringsInserted = true;
        }
    }

    public void SetMessage(params string[] _subStringsToInsert)
    {
        // The flag stops a second format pass over text that was already formatted; the arguments
        // are still stored for the next localization pass.
        if(this.isSet && !this.isSubstringsInserted)
        {
            this.insertSubStrings(_subStringsToInsert);

        }
        this.subStringsToInsert = _subStringsToInsert;
    }

    protected override void SetAutoLocalization()
    {
        base.SetAutoLocalization();

        this.insertSubStrings(this.subStringsToInsert);
    }

    protected override void Set()
    {
        // Button 0 reports false and button 1 reports true.
        this.internalButtonAry[0].onClick = (GameObject _go) => {
            if (this.onSelected != null)
                this.onSelected(false);
        };
        this.internalButtonAry[1].onClick = (GameObject _go) => {
            if (this.onSelected != null)
                this.onSelected(true);
        };

        base.Set();        
    }
}
