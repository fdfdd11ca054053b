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

    #region Friend car preview (issue 14; the car room issue completes the room)
    [SerializeField]
    protected ModelCar customModelCar;

    [SerializeField]
    protected CarUIInterface customModelCarUIInterface;

    public ModelCar CustomModelCar { get { return this.customModelCar; } }

    public CarUIInterface CustomModelCarUIInterface { get { return this.customModelCarUIInterface; } }

    /// <summary>
    /// The camera point the room looks at.
    /// </summary>
    public CustomizingRoom.CameraPointID CameraPoint { get; private set; }

    public void ShowCar()
    {
        if (this.car != null)
        {
            this.car.SetActive(true);
        }
    }

    /// <summary>
    /// Every part of the shown car is selected (highlighted), as for a look at the whole car.
    /// </summary>
    public void SelelctAllCarPart()
    {
        this.customModelCar.SelectedParts = new System.Collections.Generic.List<EditablePartTypeEnum>(this.customModelCar.CarData.partsDict.Keys);
    }

    public void SetCustomCarVisible(bool _isVisible)
    {
        this.customModelCar.gameObject.SetActive(_isVisible);
    }

    public void LookAtPoint(CustomizingRoom.CameraPointID _point)
    {
        this.CameraPoint = _point;
    }
    #endregion
}
