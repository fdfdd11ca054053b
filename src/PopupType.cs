/// <summary>
/// The popups PopupController.AddPopup makes from data (its TYPE: prefab Popups/TYPE + "Popup").
/// </summary>
public enum PopupType
{
    BuyFrag
}
