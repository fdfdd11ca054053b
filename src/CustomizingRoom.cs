using UnityEngine;

/// <summary>
/// The car room's camera points.
/// </summary>
public class CustomizingRoom : MonoBehaviour
{
    public enum CameraPointID
    {
        TimeAttack,
        FriendCar,
        /// <summary>
        /// The view of the whole car while its parts are edited (CarRoomController.LookAt(6)).
        /// </summary>
        CarEdit = 6
    }
}
