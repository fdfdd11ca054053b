/*
 * Builds a 3D car-selection scene and drives a selection frame and camera (moved together through
 * screenPair) across it with tap, drag and pinch input. AcceptStartSquareSpiralBasedWorld must run
 * first: it creates one visual car per data entry, then places the cars and the add-car slots on a
 * square spiral grid. Those calls fill visualCars, addCarSlots and columnRow, which every input
 * handler reads. Focus and FocusImmediately bring the frame onto a car or slot and raise the focus
 * events. The flags isFocusing, isDragging, isScaling and isScalingCoolDown make the handlers
 * ignore input while another motion is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ralmero.Iterators;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using Ralmero.Math;
using Ralmero.Animation;

public class CarSelect3DWorld : UIWorld<CarSelect3DWorld> {

	#region Fieds

	#region Data

	/// <summary>
	/// Raw per-car data, supplied by AcceptStartSquareSpiralBasedWorld; its Count is the number of
	/// cars.
	/// </summary>
	protected Dictionary<string, Dictionary<string, string>> carsDatas;

	/// <summary>
	/// Maps each car id to its position in carsIDs, which is also its key in visualCars.
	/// </summary>
	protected Dictionary<string, int> carsIDsIdxsPair;

	protected List<string> carsIDs;

	#endregion Data

	#region Serialized Fields

	[SerializeField]
	protected float spiral_startSize = 1;

	[SerializeField]
	protected float spiral_cycleGrowthRate = 1;

	[SerializeField]
	protected float spiral_distanceBetweenCar = 100;

	[SerializeField]
	protected Vector2 carsPosDeltaBasedOnSquare;

	[SerializeField]
	protected AnimationCurve focusCarAnimCurve;

	[SerializeField]
	protected float focusCarAnimTime = .2f;

	[SerializeField]
	protected ModelCar pfb_visualCar;

	[SerializeField]
	protected CarSelect3DWorld_VisualCarObjInterface pfb_visualCarObjInterface;

	[SerializeField]
	protected CarSelect3DWorld_AddCarSlotObj pfb_addCarSlotObj;

	[SerializeField]
	protected Transform carSelectFramePoint;

	[SerializeField]
	protected Vector3 visualCarInterfacePosDelta;

	[SerializeField]
	protected Transform[] worldCamScalingPoints;

	[SerializeField]
	protected int defaultWorldCamScalingPoint;

	[SerializeField]
	protected Transform worldCamClosetBorderPoint;

	[SerializeField]
	protected Transform worldCamFurthestBorderPoint;

	[SerializeField]
	protected AnimationCurve worldCamBorderElasticity;

	[SerializeField]
	protected float scalingCoolDownTime = .5f;

	[SerializeField]
	protected float scallingMultiplier = 100f;

	[SerializeField]
	protected float shortDragMaxTime = .2f;

	[SerializeField]
	protected float strongShortDragMinMagnitude = 500f;

	[SerializeField]
	protected float degreeOffset = -12.5f;

	[SerializeField]
	protected GameObject worldPlane;

	[SerializeField]
	protected GameObject dragPlane;

	[SerializeField]
	protected GameObject container;

	[SerializeField]
	protected Camera worldCamera;

	[SerializeField]
	protected RalmeroTransformDynamic worldCameraAnim;

	[SerializeField]
	protected GameObject screenPair;

	[SerializeField]
	protected CarSelectFrame carSelectFrame;

	#endregion Serialized Fields

	/// <summary>
	/// Local position of the default scaling point, set in Set. Every zoom comparison divides an x
	/// coordinate by this x, so it must not be zero.
	/// </summary>
	protected Vector3 worldCamUnitVector;

	protected int squareSize;

	protected int focusedCarIdx;

	protected int currentFocusColumnNo;

	protected int currentFocusRowNo;

	protected CarSelect3DWorld_WorldObject currentFocusedWorldObj;

	protected bool isFocusing;

	protected bool isDragging;

	protected bool isScaling;

	protected bool isScalingCoolDown;

	protected Vector3 lastPressedPoint;

	/// <summary>
	/// Frame position recorded just before screenPair last moved, so the drag handlers can tell how
	/// far the frame moved since then.
	/// </summary>
	protected Vector3 lastSelectFramePos;

	/// <summary>
	/// False until a drag has hit the drag plane once, so the first drag frame only records a point
	/// and moves nothing.
	/// </summary>
	protected bool isLastFramePressed;

	protected List<CarSelect3DWorld_AddCarSlotObj> addCarSlots;

	protected bool disableSelect;

	protected DragAnalyser dragAnalyser;

	/// <summary>
	/// Two-way map between a car's index (0-based, in data enumeration order) and its visual
	/// object.
	/// </summary>
	protected RalmeroBiDictionary<int, CarSelect3DWorld_VisualCarObjInterface> visualCars = new RalmeroBiDictionary<int, CarSelect3DWorld_VisualCarObjInterface>();

	/// <summary>
	/// Two-way map between a "column,row" grid key and the car or slot placed in that cell by the
	/// spiral layout.
	/// </summary>
	protected RalmeroBiDictionary<string, CarSelect3DWorld_WorldObject> columnRow = new RalmeroBiDictionary<string, CarSelect3DWorld_WorldObject>();

	public System.Action<string> onCarFocused;

	public System.Action<string> onCarSelected;

	public System.Action<int> onAddCarSlotFocused;

	public System.Action onAddCar;

	public System.Action<int> onScalingCompleted;

	public System.Action onScalingStarted;

	public System.Action onMoving;
	#endregion Fields

	#region Properties

	public Transform CarSelectFramePoint {
		get { return carSelectFramePoint; }
	}

	public CarSelectFrame CarSelectFrame {
		get { return carSelectFrame; }
	}

	/// <summary>
	/// When true, tapping the focused car no longer raises onCarSelected; add-car slots are
	/// unaffected.
	/// </summary>
	public bool DisableSelect {
		get { return disableSelect; }
		set { disableSelect = value; }
	}

	#endregion

	#region Methods
	/// <summary>
	/// Records the frame position before the move, so the frame's displacement caused by this call
	/// can be measured later.
	/// </summary>
	protected void MoveCameraSelectionFramePair(Vector3 _speed) {
		lastSelectFramePos = carSelectFrame.CacheTransform.position;
		screenPair.transform.position += _speed;
	}

	/// <summary>
	/// Linear search by squared distance, seeded with car 0; a tie keeps the lower index. It
	/// assumes key 0 exists in visualCars.
	/// </summary>
	protected int RetrieveClosestCarIndex() {
		float closestMag = (carSelectFrame.CacheTransform.position - visualCars.GetFromValue(0).transform.position).sqrMagnitude;
		int closestIdx = 0;
		for (int i = 1; i < visualCars.Count; i++) {
			float currentMag = (carSelectFrame.CacheTransform.position - visualCars.GetFromValue(i).transform.position).sqrMagnitude;
			if (currentMag < closestMag) {
				closestMag = currentMag;
				closestIdx = i;
			}
		}
		return closestIdx;
	}

	/// <summary>
	/// Builds the columnRow key, for example column 2, row -1 gives "2,-1"; FocusImmediately splits
	/// it back on the comma.
	/// </summary>
	protected string RetrieveColumnRowString(int _columnNo, int _rowNo) {
		return _columnNo.ToString() + "," + _rowNo.ToString();
	}

	/// <summary>
	/// Checks the cars first, then the add-car slots. Because the comparison is strictly less, a
	/// slot wins only when it is nearer than every car.
	/// </summary>
	protected CarSelect3DWorld_WorldObject RetrieveClosestFocusable() {
		float closestMag = (carSelectFrame.CacheTransform.position - visualCars.GetFromValue(0).transform.position).sqrMagnitude;
		CarSelect3DWorld_WorldObject closestFocusable = visualCars.GetFromValue(0);
		for (int i = 1; i < visualCars.Count; i++) {
			float currentMag = (carSelectFrame.CacheTransform.position - visualCars.GetFromValue(i).transform.position).sqrMagnitude;
			if (currentMag < closestMag) {
				closestMag = currentMag;
				closestFocusable = visualCars.GetFromValue(i);
			}
		}

		for (int i = 0; i < addCarSlots.Count; i++) {
			float currentMag = (carSelectFrame.CacheTransform.position - addCarSlots[i].transform.position).sqrMagnitude;
			if (currentMag < closestMag) {
				closestMag = currentMag;
				closestFocusable = addCarSlots[i];
			}
		}
		return closestFocusable;
	}

	/// <summary>
	/// Animates screenPair toward the target over focusCarAnimTime, blending rotation and x/z
	/// position along focusCarAnimCurve. Y is never changed.
	/// </summary>
	protected IEnumerator Focus(CarSelect3DWorld_WorldObject _worldObj, System.Action _callback = null) {
		isFocusing = true;

		Vector3 deltaToMove = Vector3.zero;
		// The target rotation is applied briefly so the offset is measured with the frame already
		// turned the way it will end up; the start rotation is then restored before the animation
		// begins.
		Quaternion screenPairStartQuaternion = screenPair.transform.rotation;
		Quaternion screenPairTargetQuaternion = _worldObj.transform.rotation;
		screenPair.transform.rotation = screenPairTargetQuaternion;

		deltaToMove.x = _worldObj.SelectFramePoint.position.x - carSelectFrame.CacheTransform.position.x;
		deltaToMove.z = _worldObj.SelectFramePoint.position.z - carSelectFrame.CacheTransform.position.z;

		screenPair.transform.rotation = screenPairStartQuaternion;
		Vector3 lastMovedDelta = Vector3.zero;

		for (float timePassed = 0; timePassed < focusCarAnimTime; timePassed += Time.deltaTime) {
			float completionRatio = timePassed / focusCarAnimTime;
			float runRatio = focusCarAnimCurve.Evaluate(completionRatio);
			Vector3 movedDelta = Vector3.Lerp(Vector3.zero, deltaToMove, runRatio);
			screenPair.transform.rotation = Quaternion.Lerp(screenPairStartQuaternion, screenPairTargetQuaternion, runRatio);
			// Only the increment since the last frame is applied, so the total movement always
			// equals the lerp at the current ratio. For example, with a 10-unit offset and curve
			// values 0.4 then 0.9, the pair moves 4 and then 5.
			Vector3 currentDelta = movedDelta - lastMovedDelta;
			lastMovedDelta = movedDelta;
			MoveCameraSelectionFramePair(currentDelta);
			yield return null;
		}

		// The loop stops before the ratio reaches 1, so FocusImmediately snaps the remaining
		// offset (1 unit in the example above) and records the focus. If focusCarAnimTime is zero
		// or less, the loop is skipped and only this snap happens.
		isFocusing = false;
		FocusImmediately(_worldObj);
		if (_callback != null) {
			_callback();
		}
	}

	/// <summary>
	/// Keeps isScalingCoolDown set for scalingCoolDownTime after a pinch ends, which blocks taps
	/// and drags during that time.
	/// </summary>
	protected IEnumerator scalingCoolDown() {
		isScalingCoolDown = true;
		for (float timePassed = 0; timePassed < scalingCoolDownTime; timePassed += Time.deltaTime) {
			yield return null;
		}
		isScalingCoolDown = false;
	}

	/// <summary>
	/// Returns silently when the frame is null, which is always the case after AcceptEndWorld.
	/// </summary>
	protected void FocusImmediately(CarSelect3DWorld_WorldObject _worldObj) {
		if (carSelectFrame == null || _worldObj == null) { return; }
		Vector3 deltaToMove = Vector3.zero;
		screenPair.transform.rotation = _worldObj.transform.rotation;

		deltaToMove.x = _worldObj.SelectFramePoint.position.x - carSelectFrame.CacheTransform.position.x;
		deltaToMove.z = _worldObj.SelectFramePoint.position.z - carSelectFrame.CacheTransform.position.z;

		MoveCameraSelectionFramePair(deltaToMove);
		lastSelectFramePos = carSelectFrame.CacheTransform.position;
		currentFocusedWorldObj = _worldObj;
		if (_worldObj is CarSelect3DWorld_VisualCarObjInterface) {
			// Reverse lookup gives the car's index, which then picks its id from carsIDs.
			focusedCarIdx = visualCars.GetToValue((CarSelect3DWorld_VisualCarObjInterface)_worldObj);
			AtFocused(true);

			if (onCarFocused != null) {
				onCarFocused(carsIDs[focusedCarIdx]);
			}
		} else if (_worldObj is CarSelect3DWorld_AddCarSlotObj) {
			AtFocused(false);
			if (onAddCarSlotFocused != null) {
				onAddCarSlotFocused(addCarSlots.IndexOf((CarSelect3DWorld_AddCarSlotObj)_worldObj));
			}
		}
		// Requires _worldObj to have been registered in columnRow by the spiral layout. The parsed
		// cell becomes the origin for flick navigation in HandleOnEndDrag.
		string[] columnRowSplitted = columnRow.GetToValue(_worldObj).Split(',');
		currentFocusColumnNo = System.Convert.ToInt32(columnRowSplitted[0]);
		currentFocusRowNo = System.Convert.ToInt32(columnRowSplitted[1]);
	}

	/// <summary>
	/// Called whenever motion begins. It returns the frame colour to state 0, assigning only when
	/// the state differs.
	/// </summary>
	protected void AtMoving() {
		if (onMoving != null) {
			onMoving();
		}
		if (carSelectFrame != null) {
			if (carSelectFrame.ColorDynamic.RequestedStateIndex != 0) {
				carSelectFrame.ColorDynamic.RequestedStateIndex = 0;
			}
			carSelectFrame.DisableCarRollorType();
		}
	}

	/// <summary>
	/// Colour state 1 marks a focused car and 2 a focused add-car slot.
	/// </summary>
	protected void AtFocused(bool _isFocusCar = false) {
		if (_isFocusCar && carSelectFrame.ColorDynamic.RequestedStateIndex != 1) {
			carSelectFrame.ColorDynamic.RequestedStateIndex = 1;
		} else if (_isFocusCar == false && carSelectFrame.ColorDynamic.RequestedStateIndex != 2) {
			carSelectFrame.ColorDynamic.RequestedStateIndex = 2;
		}
	}

	/// <summary>
	/// For each data entry, registers the car id and index, creates the model and its interface
	/// object, parents them under the container and starts the asynchronous car setup.
	/// Dictionary.Add throws if two entries share a carId.
	/// </summary>
	protected void CreateVisualCars(Material teamEmblem, System.Action _carsCreatedCallback) {
		int i = 0;

		carsIDs = new List<string>();
		carsIDsIdxsPair = new Dictionary<string, int>();
		foreach (KeyValuePair<string, Dictionary<string, string>> keyValueData in carsDatas) {
			Dictionary<string, object> carPartDict = GameDataManager.PlayerDataManager.ToCarPartDict(keyValueData.Value);
			carsIDsIdxsPair.Add((string)carPartDict["carId"], carsIDs.Count);
			carsIDs.Add((string)carPartDict["carId"]);
			ModelCar visualCar = Instantiate(pfb_visualCar) as ModelCar;
			CarSelect3DWorld_VisualCarObjInterface visualCarObj = Instantiate(pfb_visualCarObjInterface) as CarSelect3DWorld_VisualCarObjInterface;
			visualCarObj.transform.SetParent(container.transform);
			visualCarObj.VisualCar_ = visualCar;
			visualCar.transform.SetParent(visualCarObj.transform);
			visualCar.transform.localPosition += visualCarInterfacePosDelta;

			visualCars.Add(i, visualCarObj);
			i++;

			// Captured after the increment, so it is 1-based. Only the setup callback of the last
			// car enumerated, whose value equals carsDatas.Count, fires _carsCreatedCallback. With
			// no cars, it never fires.
			int preservedIdx = i;
			System.Action<int> whenAllCarsCreated = (_idx) => {
				if (_idx == carsDatas.Count) {
					if (_carsCreatedCallback != null) {
						_carsCreatedCallback();
					}

					atVisualCarCreated();
				}
			};
			CarManager.SetupRaceCar(visualCar, GameDataManager.PartsDataManager.GetRaceCarData(carPartDict), (string carName) => {
				whenAllCarsCreated(preservedIdx);
			});
			visualCar.SetEmblem(teamEmblem);
		}
	}

	protected void atVisualCarCreated() {

	}

	/// <summary>
	/// Fills a squareSize by squareSize grid row by row. The break leaves only the inner loop, but
	/// every later inner loop breaks at once.
	/// </summary>
	protected void PositionCarsBasedOnSquare() {
		int carCntr = 0;
		for (int j = 0; j < squareSize; j++) {
			for (int k = 0; k < squareSize; k++) {
				if (carCntr >= carsDatas.Count) { break; }
				visualCars.GetFromValue(carCntr).transform.position = new Vector3(carsPosDeltaBasedOnSquare.x * k, 0, carsPosDeltaBasedOnSquare.y * j);
				carCntr++;
			}
		}
	}

	/// <summary>
	/// Lays out the cars and then _addCarSlotNum new slots along an outward square spiral, so every
	/// cell is different and the slots end up on the outer end.
	/// </summary>
	protected void PositionCarsBasedOnSquareSpiral(int _addCarSlotNum = 1) {
		addCarSlots = new List<CarSelect3DWorld_AddCarSlotObj>();
		int maxCarNum = carsDatas.Count + _addCarSlotNum;
		// Starting with direction 3 (0,1) at (0,-1) puts the first object at (0,0). Directions 0
		// and 1 use one leg length, and the leg grows after directions 1 and 3. This gives the
		// cells (0,0), (1,0), (1,-1), (0,-1), (-1,-1), (-1,0), (-1,1), (0,1), (1,1), (2,1) and so
		// on.
		int spiralDirNo = 3;
		int carCntr = 0;
		int[,] multipliers = new int[,] { { 1, 0 }, { 0, -1 }, { -1, 0 }, { 0, 1 } };
		int cycleCnt = 0;
		int posCntrX = 0;
		int posCntrZ = -1;
		for (int i = 0; i < maxCarNum; i++) {
			posCntrX += multipliers[spiralDirNo, 0];
			posCntrZ += multipliers[spiralDirNo, 1];
			CarSelect3DWorld_WorldObject worldObj = null;
			if (i < carsDatas.Count) {
				// For Car Interfaces
				worldObj = visualCars.GetFromValue(i);
				worldObj.transform.position = new Vector3(carsPosDeltaBasedOnSquare.x * posCntrX, 0, carsPosDeltaBasedOnSquare.y * posCntrZ);
			} else {
				// For Car Slots
				CarSelect3DWorld_AddCarSlotObj addCarSlotObj = Instantiate(pfb_addCarSlotObj) as CarSelect3DWorld_AddCarSlotObj;
				addCarSlots.Add(addCarSlotObj);
				addCarSlotObj.transform.SetParent(container.transform);
				addCarSlotObj.AddCarSlot.AcceptStartCrossGlowing();
				worldObj = addCarSlotObj;
				// A slot keeps its own local y as its height, while cars sit at y 0.
				worldObj.transform.position = new Vector3(carsPosDeltaBasedOnSquare.x * posCntrX, addCarSlotObj.transform.localPosition.y, carsPosDeltaBasedOnSquare.y * posCntrZ);
			}

			columnRow.Add(RetrieveColumnRowString(posCntrX, posCntrZ), worldObj);
			carCntr++;

			// Transitioning to spiral directions
			if (spiralDirNo == 0) {
				if (carCntr >= cycleCnt) {
					carCntr = 0;
					spiralDirNo = 1;
				}
			} else if (spiralDirNo == 1) {
				if (carCntr >= cycleCnt) {
					carCntr = 0;
					cycleCnt++;
					spiralDirNo = 2;
				}
			} else if (spiralDirNo == 2) {
				if (carCntr >= cycleCnt) {
					carCntr = 0;
					spiralDirNo = 3;
				}
			} else if (spiralDirNo == 3) {
				if (carCntr >= cycleCnt) {
					carCntr = 0;
					cycleCnt++;
					spiralDirNo = 0;
				}
			}
		}
	}

	protected void SetScreenPair() {
		carSelectFrame.SetColorDynamic();
	}

	/// <summary>
	/// A second instance that fails to become the singleton destroys its GameObject.
	/// </summary>
	protected void Awake() {
		if (EstablishRalmeroSingleton(this) == false) {
			Destroy(gameObject);
		}
		ReportSet();
	}

	protected override void Set() {
		worldCamUnitVector = worldCamScalingPoints[defaultWorldCamScalingPoint].localPosition;
		base.Set();
	}

	/// <summary>
	/// Ignored while any motion, cooldown or popup is active, and for multi-touch. A tap on an
	/// object that is not focused moves the focus there; a tap on the object already focused
	/// selects the car or asks to add a car.
	/// </summary>
	public void HandleTapped(object sender, System.EventArgs e, TapGesture _tapGest) {
		if (isFocusing || isDragging || isScaling || isScalingCoolDown || PopupController.IsShowingPopup) { return; }
		if (Input.touchCount > 1) { return; }
		Ray cameraRay = new Ray();
		if (Input.touchCount > 0) {
			cameraRay = worldCamera.ScreenPointToRay(_tapGest.ScreenPosition);
		} else {
			cameraRay = worldCamera.ScreenPointToRay(Input.mousePosition);
		}
		RaycastHit hitInfo;
		// The ray length is ten times the camera height.
		if (Physics.Raycast(cameraRay, out hitInfo, worldCamera.transform.position.y * 10f)) {
			// A car is recognised by comparing the hit object's name with the first car's name.
			// All cars are clones of one prefab, so they share that name.
			if (hitInfo.collider.gameObject.name == visualCars.GetFromValue(0).gameObject.name) {
				CarSelect3DWorld_VisualCarObjInterface visualCarObj = hitInfo.collider.gameObject.GetComponent<CarSelect3DWorld_VisualCarObjInterface>();
				int carIdx = visualCars.GetToValue(visualCarObj);
				if (currentFocusedWorldObj == visualCarObj) {
					if (isFocusing == false && onCarSelected != null && disableSelect == false) {
						onCarSelected(carsIDs[carIdx]);
					}
				} else {
					AtMoving();
					StartCoroutine(Focus(visualCars.GetFromValue(carIdx)));
				}
			} else if (addCarSlots.Count > 0 && hitInfo.collider.gameObject.name == addCarSlots[0].name) {
				CarSelect3DWorld_AddCarSlotObj addCarSlotObj = hitInfo.collider.gameObject.GetComponent<CarSelect3DWorld_AddCarSlotObj>();

				if (currentFocusedWorldObj == addCarSlotObj) {
					if (isFocusing == false && onAddCar != null) {
						onAddCar();
					}
				} else {
					AtMoving();
					StartCoroutine(Focus(addCarSlotObj));
				}
			}
		}
	}

	/// <summary>
	/// Pans screenPair so the point under the pointer on the drag plane follows the pointer. The
	/// per-frame speed is also fed to a DragAnalyser so HandleOnEndDrag can detect a flick.
	/// </summary>
	public void HandleOnDrag(Vector2 _speed) {
		if (isScaling || isScalingCoolDown) { return; }
		if (Input.touchCount > 1) { return; }
		AtMoving();
		isDragging = true;
		Ray cameraRay = new Ray();
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			cameraRay = worldCamera.ScreenPointToRay(touch.position);
		} else {
			cameraRay = worldCamera.ScreenPointToRay(Input.mousePosition);
		}
		if (dragAnalyser == null) {
			dragAnalyser = new DragAnalyser(_speed, 10);
		} else {
			dragAnalyser.AddFrameDelta(_speed);
		}
		RaycastHit hitInfo;
		if (dragPlane.gameObject.GetComponent<Collider>().Raycast(cameraRay, out hitInfo, worldCamera.transform.position.y * 10f)) {
			if (isLastFramePressed) {
				Vector3 targetPos = hitInfo.point;
				// The hit point's change, minus the frame's own displacement since the last move,
				// is the pointer's movement across the plane. The pair then moves the opposite
				// way.
				Vector3 delta = targetPos - lastPressedPoint - (carSelectFrame.CacheTransform.position - lastSelectFramePos);
				MoveCameraSelectionFramePair(-delta);
			}
			lastPressedPoint = hitInfo.point;
			isLastFramePressed = true;
		}
	}

	/// <summary>
	/// Applies the last drag step and then chooses a focus target: a neighbouring cell for a short
	/// strong flick, otherwise the nearest car or slot.
	/// </summary>
	public void HandleOnEndDrag(Vector2 _speed) {
		if (isScalingCoolDown) { return; }
		if (Input.touchCount > 1) { return; }
		isDragging = false;
		Ray cameraRay = new Ray();
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			cameraRay = worldCamera.ScreenPointToRay(touch.position);
		} else {
			cameraRay = worldCamera.ScreenPointToRay(Input.mousePosition);
		}
		RaycastHit hitInfo;
		CarSelect3DWorld_WorldObject focusableObj = null;
		if (dragAnalyser != null) {
			// A short strong drag moves the focus to the neighbour in the drag direction
			if (Time.time - dragAnalyser.StartTime < shortDragMaxTime && dragAnalyser.TotalMagnitude >= strongShortDragMinMagnitude) {
				Vector2 totalDelta = dragAnalyser.TotalDelta;
				// Vector3.Angle gives 0 to 180 degrees from screen-up. Leftward drags are
				// mirrored, so for example a drag to the right gives 90 and a drag to the left
				// gives 360 - 90 = 270. The angle is then shifted by degreeOffset and wrapped back
				// into 0 to 360.
				float dragAngle = Vector3.Angle(Vector3.forward, new Vector3(totalDelta.x, 0, totalDelta.y));
				if (totalDelta.x < 0) {
					dragAngle = 360 - dragAngle;
				}
				dragAngle += degreeOffset;
				if (dragAngle < 0) {
					dragAngle = 360 + dragAngle;
				}
				// Each of the 8 parts picks one of the eight cells around the current focus cell.
				// If that lookup gives null, the nearest object is used instead.
				int circlePartNo = MathGeneral.GetCirclePartWithAngleNo(8, dragAngle);
				if (circlePartNo == 0) {
					focusableObj = columnRow.GetFromValue(RetrieveColumnRowString(currentFocusColumnNo - 1, currentFocusRowNo - 1));
				} else if (circlePartNo == 1) {
					focusableObj = columnRow.GetFromValue(RetrieveColumnRowString(currentFocusColumnNo, currentFocusRowNo - 1));
				} else if (circlePartNo == 2) {
					focusableObj = columnRow.GetFromValue(RetrieveColumnRowString(currentFocusColumnNo + 1, currentFocusRowNo - 1));
				} else if (circlePartNo == 3) {
					focusableObj = columnRow.GetFromValue(RetrieveColumnRowString(currentFocusColumnNo + 1, currentFocusRowNo));
				} else if (circlePartNo == 4) {
					focusableObj = columnRow.GetFromValue(RetrieveColumnRowString(currentFocusColumnNo + 1, currentFocusRowNo + 1));
				} else if (circlePartNo == 5) {
					focusableObj = columnRow.GetFromValue(RetrieveColumnRowString(currentFocusColumnNo, currentFocusRowNo + 1));
				} else if (circlePartNo == 6) {
					focusableObj = columnRow.GetFromValue(RetrieveColumnRowString(currentFocusColumnNo - 1, currentFocusRowNo + 1));
				} else if (circlePartNo == 7) {
					focusableObj = columnRow.GetFromValue(RetrieveColumnRowString(currentFocusColumnNo - 1, currentFocusRowNo));
				}
			}
			dragAnalyser = null;
		}
		if (dragPlane.gameObject.GetComponent<Collider>().Raycast(cameraRay, out hitInfo, worldCamera.transform.position.y * 10f)) {
			if (isLastFramePressed) {
				Vector3 targetPos = hitInfo.point;
				Vector3 delta = targetPos - lastPressedPoint - (carSelectFrame.CacheTransform.position - lastSelectFramePos);
				MoveCameraSelectionFramePair(-delta);
			}
			lastPressedPoint = hitInfo.point;
		}
		isLastFramePressed = false;
		if (focusableObj == null) {
			focusableObj = RetrieveClosestFocusable();
		}
		// If a focus animation is already running, no new one starts, and the drag ends without
		// snapping.
		if (isFocusing == false) {
			StartCoroutine(Focus(focusableObj));
		}
	}

	/// <summary>
	/// Moves the camera along its forward axis by (LocalDeltaScale - 1) * scallingMultiplier.
	/// Position is measured as the ratio of the camera's local x to worldCamUnitVector.x.
	/// </summary>
	public void HandleScaled(object sender, System.EventArgs e, ScaleGesture _scaleGest) {
		if (isScaling == false) {
			isScaling = true;
			if (onScalingStarted != null) {
				onScalingStarted();
			}
		}
		float currentScaleAmount = worldCamera.transform.localPosition.x / worldCamUnitVector.x;

		float scaleProc = -(1 - ((SimpleScaleGesture)_scaleGest).LocalDeltaScale);
		// Beyond the closest border, positive steps are dropped; beyond the furthest border,
		// negative steps are dropped. Steps back toward the allowed range still apply.
		if (currentScaleAmount < worldCamClosetBorderPoint.localPosition.x / worldCamUnitVector.x) {
			if (scaleProc > 0) {
				return;
			}
		} else if (currentScaleAmount > worldCamFurthestBorderPoint.localPosition.x / worldCamUnitVector.x) {
			if (scaleProc < 0) {
				return;
			}
		}
		Vector3 movementDelta = worldCamera.transform.forward * scaleProc * scallingMultiplier;
		if (currentScaleAmount < worldCamScalingPoints[0].localPosition.x / worldCamUnitVector.x) {
			if (scaleProc > 0) {
				float realPos = worldCamScalingPoints[0].localPosition.x / worldCamUnitVector.x;
				float borderStart = worldCamClosetBorderPoint.localPosition.x / worldCamUnitVector.x;
				// Between the closest border and scaling point 0, steps are damped by the
				// elasticity curve. For example, with border ratio 0.5, point ratio 1 and current
				// ratio 0.75, currentProc is 0.5 and the curve is evaluated at 0.5; right at the
				// border it is evaluated at 1.
				float currentProc = (currentScaleAmount - borderStart) / (realPos - borderStart);
				movementDelta = movementDelta * worldCamBorderElasticity.Evaluate(1 - currentProc);
			}
		} else if (currentScaleAmount > worldCamScalingPoints[worldCamScalingPoints.Length - 1].localPosition.x / worldCamUnitVector.x) {
			if (scaleProc < 0) {
				float realPos = worldCamScalingPoints[worldCamScalingPoints.Length - 1].localPosition.x / worldCamUnitVector.x;
				float borderEnd = worldCamFurthestBorderPoint.localPosition.x / worldCamUnitVector.x;
				float currentProc = (currentScaleAmount - realPos) / (borderEnd - realPos);
				movementDelta = movementDelta * worldCamBorderElasticity.Evaluate(currentProc);
			}
		}
		Vector3 targetPos = worldCamera.transform.localPosition + movementDelta;
		// If the step would cross a border, the whole local position is set to that border point.
		if (targetPos.x / worldCamUnitVector.x < worldCamClosetBorderPoint.localPosition.x / worldCamUnitVector.x) {
			worldCamera.transform.localPosition = worldCamClosetBorderPoint.localPosition;
		} else if (targetPos.x / worldCamUnitVector.x > worldCamFurthestBorderPoint.localPosition.x / worldCamUnitVector.x) {
			worldCamera.transform.localPosition = worldCamFurthestBorderPoint.localPosition;
		} else {
			worldCamera.transform.localPosition = targetPos;
		}
	}

	/// <summary>
	/// Picks the scaling point nearest to the camera's local position and passes its index to
	/// worldCameraAnim as the state to animate to. It then refocuses the nearest object and starts
	/// the cooldown.
	/// </summary>
	public void HandleScaleEnd(object sender, System.EventArgs e, ScaleGesture _scaleGest) {
		isScaling = false;
		float closestMagnitude = float.MaxValue;
		int closestIdx = 0;
		for (int i = 0; i < worldCamScalingPoints.Length; i++) {
			float distance = Vector3.Distance(worldCamera.transform.localPosition, worldCamScalingPoints[i].localPosition);
			if (distance < closestMagnitude) {
				closestMagnitude = distance;
				closestIdx = i;
			}
		}

		worldCameraAnim.RequestedStateIndex = closestIdx;
		if (onScalingCompleted != null) {
			onScalingCompleted(closestIdx);
		}
		if (isFocusing == false) {
			StartCoroutine(Focus(RetrieveClosestFocusable()));
		}
		StartCoroutine(scalingCoolDown());
	}

	public void HandleRotated(object sender, System.EventArgs e, RotateGesture _rotGest) {

	}

	public void HandleRotateEnd(object sender, System.EventArgs e, RotateGesture _rotGest) {

	}

	/// <summary>
	/// The world-created callback waits for two signals: the car-setup completion and the direct
	/// call at the end, in either order. Because cars with no data never signal completion, an
	/// empty _carsDatas never fires it.
	/// </summary>
	public void AcceptStartSquareSpiralBasedWorld(Material teamEmblem, Dictionary<string, Dictionary<string, string>> _carsDatas, System.Action _worldCreatedCallback, int _addCarSlotNum = 1) {
		int callbackCnt = 2;
		System.Action callback = () => {
			callbackCnt--;
			if (callbackCnt <= 0) {
				if (_worldCreatedCallback != null) {
					_worldCreatedCallback();
				}
			}
		};
		carsDatas = _carsDatas;
		CreateVisualCars(teamEmblem, callback);
		// Must run after CreateVisualCars, because it positions the entries already stored in
		// visualCars.
		PositionCarsBasedOnSquareSpiral(_addCarSlotNum);
		SetScreenPair();
		callback();
	}

	public void AcceptEndWorld() {
		// Clearing the frame first makes FocusImmediately and AtMoving skip their frame work from
		// now on.
		carSelectFrame = null;
		EndWorld();
	}

	public void AcceptFocusCarImmediately(CarSelect3DWorld_VisualCarObjInterface _visualCar) {
		FocusImmediately(_visualCar);
	}

	public void AcceptFocusCarImmediately(int _carIdx) {
		FocusImmediately(visualCars.GetFromValue(_carIdx));
	}

	/// <summary>
	/// Looks up the index by car id; the Dictionary indexer throws KeyNotFoundException for an
	/// unknown id.
	/// </summary>
	public void AcceptFocusCarImmediately(string _carID) {
		FocusImmediately(visualCars.GetFromValue(carsIDsIdxsPair[_carID]));
	}

	#endregion Methods
}
