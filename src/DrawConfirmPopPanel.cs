/// <summary>
/// Confirms a draw from the shop's draw packages (no state of this program shows it).
/// </summary>
public class DrawConfirmPopPanel : PopPanel
{
}
