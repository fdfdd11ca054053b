using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's info box on the menu bar.
/// </summary>
public class PlayerInfoView : MonoBehaviour
{
    [SerializeField]
    protected Image avatarIcon;

    public void UpdateAvatarIcon(Sprite _icon)
    {
        this.avatarIcon.sprite = _icon;
    }
}
