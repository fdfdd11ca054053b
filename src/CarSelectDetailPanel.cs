/*
 * Shows a car's name and specs and turns touches on a touch plane into car drag, end-drag and tap
 * events for listeners. Set subscribes the touch handlers. SetData and AcceptShowCarDetail record
 * the car ID. When the panel leaves, the custom model car's rotation is reset before the caller's
 * callback runs.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Ralmero;
using Ralmero.UI;

public class CarSelectDetailPanel : UIPanelView
{

    [SerializeField]
    protected int carAnimLayer;

    protected int carID;

    [SerializeField]
    protected SelectCarPanel_CarDataDisplay carDataDisplay;

	[SerializeField] protected RalmeroTouchPlane touchPlane;

    [SerializeField]
    protected UnityEngine.Vector3 camPosOffset;

    /// <summary>
    /// Each receives the drag vector from the touch plane.
    /// </summary>
    public System.Action<UnityEngine.Vector2> onCarDrag;
    public System.Action<UnityEngine.Vector2> onCarEndDrag;
    public System.Action onCarTapped;

	/// <summary>
	/// Cleared by the first drag; nothing in this panel sets it back.
	/// </summary>
	protected bool isShadowShown = true;

    public UnityEngine.Vector3 CamPosOffset
    {
        get
        {
            return this.camPosOffset;
        }
    }

    protected void handleOnDrag(PointerEventData _eventData, Vector2 _drag)
    {
        if(this.onCarDrag != null)
            this.onCarDrag.Invoke(_drag);
		if (this.isShadowShown)
		{
			this.isShadowShown = false;
		}
    }

    protected void handleOnEndDrag(PointerEventData _eventData, Vector2 _drag)
    {
		if (this.onCarEndDrag != null)
			this.onCarEndDrag.Invoke(_drag);
    }

    protected void handleTapped(PointerEventData _eventData)
    {
		if (this.onCarTapped != null)
			this.onCarTapped.Invoke();
    }

    public void SetData(int _tempCarNo, string _name, CarSpecs _carSpecs)
    {
        this.carID = _tempCarNo;

        this.carDataDisplay.Set(_name, _carSpecs);

    }

    protected override void Set()
    {
        this.touchPlane.onDrag += this.handleOnDrag;
        this.touchPlane.onEndDrag += this.handleOnEndDrag;
		this.touchPlane.onTapped += this.handleTapped;

        base.Set();
    }

    protected void Awake()
    {
        
    }

    /// <summary>
    /// Wraps the callback so that the model car's local rotation is zeroed first; a null callback
    /// is allowed.
    /// </summary>
    public override void PlayViewLeaveAnimation(Action callback)
    {
        Action tmpCallback = () =>
        {
            CarRoomController.Instance.CustomModelCar.transform.localEulerAngles = Vector3.zero;

            if (callback != null)
                callback();
        };

        base.PlayViewLeaveAnimation(tmpCallback);

    }

    public void SetAnimations(RalmeroAnimation[] anims)
    {
    }

    public void AcceptShowCarDetail(int _carID)
    {
        this.carID = _carID;
    }
}
