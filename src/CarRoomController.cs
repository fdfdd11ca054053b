using UnityEngine;

/// <summary>
/// The 3D menu room that shows the player's car behind the menus; menus that cover the room hide
/// the car.
/// </summary>
public class CarRoomController : MonoBehaviour
{
    private static CarRoomController instance;

    public static CarRoomController Instance
    {
        get
        {
            return instance;
        }
    }

    [SerializeField]
    protected GameObject car;

    protected void Awake()
    {
        instance = this;
    }

    public void HideCar()
    {
        if (this.car != null)
        {
            this.car.SetActive(false);
        }
    }
}
