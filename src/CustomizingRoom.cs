using UnityEngine;

/// <summary>
/// The car room's camera points.
/// </summary>
public class CustomizingRoom : MonoBehaviour
{
    public enum CameraPointID
    {
        TimeAttack,
        FriendCar
    }
}
