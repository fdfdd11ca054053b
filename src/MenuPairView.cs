using UnityEngine;

/// <summary>
/// The menu bar that stays beside the panels: the player's info box.
/// </summary>
public class MenuPairView : MonoBehaviour
{
    [SerializeField]
    protected PlayerInfoView playerInfo;

    public PlayerInfoView PlayerInfo { get { return this.playerInfo; } }
}
