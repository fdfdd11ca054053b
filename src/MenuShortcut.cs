/// <summary>
/// The menu bar's shortcuts, by their order in the shortcut menu.
/// </summary>
public static class MenuShortcut
{
    public enum MenuBtnIdx
    {
        MAIN,
        RACE,
        CUSTOMIZE,
        SHOP
    }
}
