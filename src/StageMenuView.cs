/// <summary>
/// The stage list of an act, opened from the act menu.
/// </summary>
public class StageMenuView : UIPanelView
{
}
