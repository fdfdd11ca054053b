/// <summary>
/// A panel shown over the others that asks the player something.
/// </summary>
public class PopPanel : UIPanelView
{
}
