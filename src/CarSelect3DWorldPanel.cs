using System;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;

/// <summary>
/// The garage: the car select world (the player's cars and an add-car slot on the square spiral)
/// with the focused car's detail over it. Drags and flicks on the touch plane move the world, a
/// tap focuses a car or the slot (a tap on the focused car edits it), a pinch zooms. Internal
/// buttons: 0 edits the focused car (the prefab wires it to EDIT), 1 starts the name edit, 2
/// delete (the main car and a lone car cannot be deleted), 3 reverts the name edit, 4 makes the
/// car the main car.
/// </summary>
public class CarSelect3DWorldPanel : CarDetailPanel
{
    protected const int ORDER_editBtn = 0;
    protected const int ORDER_renameBtn = 1;

    [SerializeField]
    protected CarSelect3DWorld pfb_world;

    [SerializeField]
    protected TapGesture tapGesture;

    [SerializeField]
    protected SimpleScaleGesture scaleGesture;

    [SerializeField]
    protected GameObject carDetail;

    /// <summary>
    /// Raised when the car detail has been shown (true, a car is focused) or hidden (false).
    /// </summary>
    public Action<bool> carDetailAnimationEnd;

    protected CarSelect3DWorld world;

    protected string focusedCarId;

    protected RaceCarData focusedCar;

    protected string savedName;

    public CarSelect3DWorld World { get { return this.world; } }

    public string FocusedCarId { get { return this.focusedCarId; } }

    protected override void Set()
    {
        this.OnCarNameEdited = this.atCarNameEdited;
        this.onCarDrag = _drag => this.world.HandleOnDrag(_drag);
        this.onCarEndDrag = _drag => this.world.HandleOnEndDrag(_drag);
        this.tapGesture.Tapped += (_sender, _e) => this.world.HandleTapped(_sender, _e, this.tapGesture);
        this.scaleGesture.Scaled += (_sender, _e) => this.world.HandleScaled(_sender, _e, this.scaleGesture);
        this.scaleGesture.ScaleCompleted += (_sender, _e) => this.world.HandleScaleEnd(_sender, _e, this.scaleGesture);
        base.Set();

        CarRoomController.Instance.SetCustomCarVisible(false);
        LightingController.SetSelectCar();
        this.world = (CarSelect3DWorld)Instantiate(this.pfb_world);
        this.world.onCarFocused = this.atCarFocused;
        this.world.onAddCarSlotFocused = _slot => this.atAddCarSlotFocused();
        this.world.onMoving = this.DisableCarNameEdit;
        this.world.onCarSelected = _carId => this.ForceClickButtonEvent(ORDER_editBtn);
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> cars = GameDataManager.PlayerDataManager.GetCarsData();
        if (cars.Count == 0)
        {
            this.atAddCarSlotFocused();
            return;
        }
        string mainCarId = GameDataManager.PlayerDataManager.MainCarId;
        this.world.AcceptStartSquareSpiralBasedWorld(null, cars, () => this.world.AcceptFocusCarImmediately(mainCarId));
    }

    protected override void SetInternalBtns()
    {
        this.internalButtonAry[ORDER_renameBtn].onClick += _go => this.carDataDisplay.SetCarNameEditActive(true);
        this.internalButtonAry[ORDER_revertBtn].onClick += _go => this.atCarNameEdited(this.savedName);
        this.internalButtonAry[ORDER_mainCarBtn].onClick += _go =>
        {
            GameDataManager.PlayerDataManager.MainCarId = this.focusedCarId;
            this.ShowButtonStates(false);
        };
        base.SetInternalBtns();
    }

    protected void OnDestroy()
    {
        if (this.world != null)
        {
            this.world.AcceptEndWorld();
        }
    }

    /// <summary>
    /// Runs what a click on the internal button does.
    /// </summary>
    public void ForceClickButtonEvent(int _idx)
    {
        this.internalButtonAry[_idx].AtClick();
    }

    protected void atCarFocused(string _carId)
    {
        this.focusedCarId = _carId;
        this.focusedCar = GameDataManager.PartsDataManager.GetRaceCarData(GameDataManager.PlayerDataManager.ToCarPartDict(GameDataManager.PlayerDataManager.GetCarsData()[_carId]));
        this.savedName = this.focusedCar.Name;
        CarEditGroupAction.ModifiedCarDetail = this.focusedCar;
        this.carDetail.SetActive(true);
        this.SetData(0, this.focusedCar.Name, new CarSpecs(this.focusedCar));
        this.DisableCarNameEdit();
        this.ShowButtonStates(false);
        if (this.carDetailAnimationEnd != null)
        {
            this.carDetailAnimationEnd(true);
        }
    }

    protected void atAddCarSlotFocused()
    {
        this.focusedCarId = null;
        this.focusedCar = null;
        this.carDetail.SetActive(false);
        this.internalButtonAry[ORDER_editBtn].Btn.interactable = false;
        this.internalButtonAry[ORDER_renameBtn].Btn.interactable = false;
        this.SetEnableDeleteCarBtn(false);
        this.SetEnableRevertCarModificationBtn(false);
        this.SetEnableSetAsMainCarBtn(false);
        if (this.carDetailAnimationEnd != null)
        {
            this.carDetailAnimationEnd(false);
        }
    }

    /// <summary>
    /// The focused car's buttons: delete unless it is the main car or the only car, revert while
    /// its name is edited, main car unless it is.
    /// </summary>
    protected void ShowButtonStates(bool _isAnimImmediate)
    {
        bool isMain = this.focusedCarId == GameDataManager.PlayerDataManager.MainCarId;
        this.internalButtonAry[ORDER_editBtn].Btn.interactable = true;
        this.internalButtonAry[ORDER_renameBtn].Btn.interactable = true;
        this.SetEnableDeleteCarBtn(!isMain && GameDataManager.PlayerDataManager.GetCarsData().Count > 1, _isAnimImmediate);
        this.SetEnableRevertCarModificationBtn(this.focusedCar.Name != this.savedName, _isAnimImmediate);
        this.SetEnableSetAsMainCarBtn(!isMain, _isAnimImmediate);
    }

    /// <summary>
    /// The car's shown name (the game server keeps no car names, so it lasts while the garage is
    /// open).
    /// </summary>
    protected void atCarNameEdited(string _name)
    {
        if (this.focusedCar == null)
        {
            return;
        }
        this.focusedCar.Name = _name;
        this.SetData(0, _name, new CarSpecs(this.focusedCar));
        this.ShowButtonStates(false);
    }
}
