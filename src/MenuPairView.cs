using UnityEngine;

/// <summary>
/// The menu bar that stays beside the panels: the player's info box.
/// </summary>
public class MenuPairView : MonoBehaviour
{
    [SerializeField]
    protected PlayerInfoView playerInfo;

    public PlayerInfoView PlayerInfo { get { return this.playerInfo; } }

    /// <summary>
    /// Goes to the shortcut's section: the story (RACE) or the garage (CUSTOMIZE). The shop's
    /// SHOP is a global event its callers send themselves.
    /// </summary>
    public void GoToShortcut(MenuShortcut.MenuBtnIdx _idx)
    {
        if (_idx == MenuShortcut.MenuBtnIdx.RACE)
        {
            MainUIController.Instance.MoveToAction("STORY");
        }
        else if (_idx == MenuShortcut.MenuBtnIdx.CUSTOMIZE)
        {
            MainUIController.Instance.MoveToAction("GARAGE");
        }
    }
}
