using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's info box on the menu bar.
/// </summary>
public class PlayerInfoView : MonoBehaviour
{
    [SerializeField]
    protected Image avatarIcon;

    [SerializeField]
    protected Text giftPointsText;

    public void UpdateAvatarIcon(Sprite _icon)
    {
        this.avatarIcon.sprite = _icon;
    }

    /// <summary>
    /// The social screens show the player's gift points in the info box.
    /// </summary>
    public void ShowGiftPoints(int _points)
    {
        this.giftPointsText.gameObject.SetActive(true);
        this.giftPointsText.text = _points.ToString();
    }
}
