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
    protected CustomModelCar customModelCar;

    [SerializeField]
    protected CarUIInterface customModelCarUIInterface;

    public CustomModelCar CustomModelCar { get { return this.customModelCar; } }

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

    #region Car edit (issue 16)
    /// <summary>
    /// The part the camera looks at, and the screen point it is brought to.
    /// </summary>
    public EditablePartTypeEnum? LookedAtPart { get; private set; }

    public Vector3 LookedAtScreenPoint { get; private set; }

    /// <summary>
    /// The part types of the car that cannot be edited, by their index among the editable types,
    /// with the reason's text key: those with no part fitted.
    /// </summary>
    public static void RetrieveUneditablePartType(RaceCarData _car, out System.Collections.Generic.Dictionary<int, string> _uneditable)
    {
        _uneditable = new System.Collections.Generic.Dictionary<int, string>();
        EditablePartTypeEnum[] types = GameDataManager.PartsDataManager.GetEditablePartTypes();
        for (int i = 0; i < types.Length; i++)
        {
            if (_car == null || !_car.partsDict.ContainsKey(types[i]))
            {
                _uneditable[i] = "PART_NOT_FITTED";
            }
        }
    }

    public static PartsType ConvertEditablePartTypeNameToPartType(EditablePartTypeEnum _type)
    {
        return PartsDataManager.GetPartsTypeInMountPoint(_type);
    }

    /// <summary>
    /// Highlights the part and turns the camera, over _time seconds, so the part shows at the
    /// screen point.
    /// </summary>
    public void SelectAndLookAtCarPart(EditablePartTypeEnum _type, float _time, Vector3 _screenPoint)
    {
        this.customModelCar.SelectedParts = new System.Collections.Generic.List<EditablePartTypeEnum> { _type };
        this.LookedAtPart = _type;
        this.LookedAtScreenPoint = _screenPoint;
    }

    /// <summary>
    /// The camera looks at the room's numbered point (CustomizingRoom.CameraPointID).
    /// </summary>
    public void LookAt(int _pointNo)
    {
        this.LookedAtPart = null;
        this.CameraPoint = (CustomizingRoom.CameraPointID)_pointNo;
    }

    /// <summary>
    /// Puts a resource on the car's part (for the body, the sticker _resId of the body model
    /// _target), then calls back.
    /// </summary>
    public void SetCarPart(EditablePartTypeEnum _type, string _target, string _resId, System.Action _onSet)
    {
        string path = _type == EditablePartTypeEnum.body ? ResourcesManager.GetStickerResList(_target)[_resId].texture : _resId;
        ResourcesManager.LoadPartsResource(_target, path, _res =>
        {
            if (_type == EditablePartTypeEnum.body)
            {
                this.customModelCar.GetPart(PartsID.Body).PartsMaterial = new Material(_res.mat);
            }
            if (_onSet != null)
            {
                _onSet();
            }
        });
    }
    #endregion
}
