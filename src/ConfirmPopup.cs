/// <summary>
/// A yes/no popup whose cancel and Back can be turned off (no popup of this program is one).
/// </summary>
public class ConfirmPopup : PopupPanel
{
    public bool CanCancel = true;

    public bool MenuBackButtonHandled = true;
}
