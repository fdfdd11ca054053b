using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A popup showing a part's details (PART_DATA) under a title, with an OK button.
/// </summary>
public class PartPreviewPopup : PopupPanel
{
    [SerializeField]
    protected PartsDetailsBox partsDetailsBox;

    public PartsData PartsData { get; protected set; }

    public override void SetData(Dictionary<string, object> _data)
    {
        base.SetData(_data);
        this.PartsData = (PartsData)_data["PART_DATA"];
        this.partsDetailsBox.SetData(string.Empty, this.PartsData);
    }
}
