/// <summary>
/// A popup that tells the player something and has one button.
/// </summary>
public class MessagePopup : PopupPanel
{
}
