/*
 * Runs a four-step new-player wizard (name, avatar, car pack, confirm) in one panel, with mode
 * recording the current step. Each Show method sets mode, shows only its own widgets and 3D
 * objects, and starts their enter animations. It also stores matching exit animations in
 * onClickNext and onClickBack. Next and Back run that stored exit, clear both delegates, and wait
 * for the main animation controller to reach state 0. They then open the following or previous
 * step, chosen by mode. Start must run before any Show method, because it creates the car objects
 * and the camera reference they use.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using ListScrollerCollections;

using Ralmero;
using Ralmero.Math;
using Ralmero.Animation;

/// <summary>
/// 신규 유저생성 창.
/// </summary>
public class Depleted_NewPlayerPanelView : UIPanelView {
    /// <summary>
    /// Wizard steps in order: OnClickNext moves one step forward, OnClickBack one step back, and
    /// Name has no step before it.
    /// </summary>
    public enum NewPlayerMode { Name, Avatar, CarPack, Confirm }

    #region Variables
    #region [Public]
    /// <summary>
    /// Raised when Next is pressed on the Confirm step, after the main animation reaches state 0
    /// and the background avatar has been hidden.
    /// </summary>
    public System.Action onPlayerConfirm;

    public UITextBox titleBox, dataBox;
    public UIDialogBox dialogBox;

    public Button btn_next, btn_back;
    public Image[] imgs_char;
    public GameObject go_charContent;

    public Sprite[] sps_charEnable, sps_charDisable;

    /// <summary>
    /// Localisation keys read by selectedCharIdx or selectedCarPackIdx, so each array needs an
    /// entry for every index those can hold.
    /// </summary>
    public string[] strs_avatarNameKey = { "PER_PLAYER_01_NAME", "PER_PLAYER_02_NAME", "PER_PLAYER_03_NAME" };
    public string[] strs_avatarDescKey = { "PER_PLAYER_01_DESC", "PER_PLAYER_02_DESC", "PER_PLAYER_03_DESC" };
    public string[] strs_carNameKey = { "PER_CAR_01_NAME", "PER_CAR_02_NAME", "PER_CAR_03_NAME" };
    public string[] strs_carDescKey = { "PER_CAR_01_DESC", "PER_CAR_02_DESC", "PER_CAR_03_DESC" };

    public GameObject prf_carBoxs;
    public GameObject prf_carBoxSelect;

    public UIAnalogControl ac_carPackSelectPanel;

    /// <summary>
    /// While true, drag input on the car panel is ignored. It is set when the carousel's enter
    /// animation or a snap rotation starts, and cleared when that finishes.
    /// </summary>
    public bool rotating;
    /// <summary>
    /// The drag snap uses only its Length, as the pack count passed to IndexLoop. SelectNextCar,
    /// SelectPrevCar and SelectCurrentCar also read each entry as a target Y angle.
    /// </summary>
    public float[] targetRotateValue;

    public float RotationTimePerCar { get { return this.rotationTimePerCar; } }
    public AnimationCurve SelectCarRotateAnimCurve { get { return this.selectCarRotateAnimCurve; } }
    #endregion

    #region [Private]
    public NewPlayerMode mode;

    [SerializeField]
    protected float rotationTimePerCar;
    [SerializeField]
    protected AnimationCurve selectCarRotateAnimCurve;
    protected DragAnalyser dragAnalyser;

    /// <summary>
    /// Exit-animation steps installed by the current Show method; each receives a continuation it
    /// calls once the exits have started. Kept out of serialization so they start null, and while
    /// null, Next and Back go straight to the transition.
    /// </summary>
    [System.NonSerialized]
    protected Delegate.ActionDelegate onClickBack, onClickNext;

    [SerializeField]
    protected RalmeroAnimationController animationController;
    [SerializeField]
    protected GameObject characterSelectTBPanel;

    [SerializeField]
    protected ListScroller characterListScroller;
    /// <summary>
    /// Handed to the list scroller while still empty; this panel adds no entries to it.
    /// </summary>
    protected System.Collections.Generic.List<ListScroller_ButtonData> buttonsData;
    #endregion
    #endregion

    #region Procedure
    /// <summary>
    /// Points the character list scroller at the front canvas and sends focused buttons to
    /// SelectCharactor before the base setup runs.
    /// </summary>
    protected override void Set() {
        buttonsData = new System.Collections.Generic.List<ListScroller_ButtonData>();

        this.characterListScroller.Can = MainUIController.Instance.FrontUICanvas;
        this.characterListScroller.onButtonFocused = this.SelectCharactor;
        this.characterListScroller.AcceptCreateButtons(this.buttonsData);
        base.Set();
    }

    /// <summary>
    /// Registration is paired with removal in OnDisable, so each enable adds every listener exactly
    /// once.
    /// </summary>
    protected override void OnEnable() {
        ac_carPackSelectPanel.AddMoveListener(OnDragCarPack);
        ac_carPackSelectPanel.AddMoveEndListener(OnEndDragCarPack);

        btn_next.onClick.AddListener(OnClickNext);
        btn_back.onClick.AddListener(OnClickBack);
    }

    protected override void OnDisable() {
        ac_carPackSelectPanel.RemoveMoveListener(OnDragCarPack);
        ac_carPackSelectPanel.RemoveMoveEndListener(OnEndDragCarPack);

        btn_next.onClick.RemoveListener(OnClickNext);
        btn_back.onClick.RemoveListener(OnClickBack);
    }

    /// <summary>
    /// Creates the carousel and selected-pack objects that every Show method toggles, then opens
    /// the name step.
    /// </summary>
    void Start() {
        main3dCam = Camera.main;

        obj_carBoxs = Instantiate(prf_carBoxs).GetComponent<ObjectWithCamersPoint>();
        obj_selectedCarPack = Instantiate(prf_carBoxSelect).GetComponent<ObjectWithCamersPoint>();

        ReportSet();

        SelectCharactor(0);

        ShowInputNameUI();
    }

    /// <summary>
    /// The objects made in Start were instantiated without a parent, so they are destroyed here
    /// explicitly.
    /// </summary>
    void OnDestroy() {
        if (obj_carBoxs != null)
            Destroy(obj_carBoxs.gameObject);

        if (obj_selectedCarPack != null)
            Destroy(obj_selectedCarPack.gameObject);
    }
    #endregion

    #region Events
    /// <summary>
    /// With a stored exit delegate, that exit runs first, and both delegates are cleared inside its
    /// continuation so they fire once. Without one, the code goes straight to waiting for the main
    /// controller to reach state 0. Either way the next step is chosen from mode. At Confirm, the
    /// avatar is hidden and onPlayerConfirm is raised.
    /// </summary>
    void OnClickNext() {
        if (onClickNext != null) {
            onClickNext.Invoke(() => {
                onClickNext = null;
                onClickBack = null;
                animationController.AcceptSetRequestedStateIndex(0, () => {
                    switch (mode) {
                        case NewPlayerMode.Name:
                            ShowSelectCharacterUI();
                            break;
                        case NewPlayerMode.Avatar:
                            ShowSelectCarPackUI();
                            break;
                        case NewPlayerMode.CarPack:
                            ShowConfirmUI();
                            break;
                        case NewPlayerMode.Confirm:
                            MainUIController.Instance.BackgroundController.SetAvatarVisible(false);
                            if (onPlayerConfirm != null) onPlayerConfirm();
                            break;
                    }
                });
            });
        } else {
            animationController.AcceptSetRequestedStateIndex(0, () => {
                switch (mode) {
                    case NewPlayerMode.Name:
                        ShowSelectCharacterUI();
                        break;
                    case NewPlayerMode.Avatar:
                        ShowSelectCarPackUI();
                        break;
                    case NewPlayerMode.CarPack:
                        ShowConfirmUI();
                        break;
                    case NewPlayerMode.Confirm:
                        MainUIController.Instance.BackgroundController.SetAvatarVisible(false);
                        if (onPlayerConfirm != null) onPlayerConfirm();
                        break;
                }
            });
        }
    }

    /// <summary>
    /// Mirrors OnClickNext but steps backwards, and also plays the click sound. Name has no case,
    /// so in that mode only the animation wait happens.
    /// </summary>
    void OnClickBack() {
        AudioManager.PlaySFX(AudioManager.SFXEnum.GeneralBtnClick);

        if (onClickBack != null) {
            onClickBack.Invoke(() => {
                onClickNext = null;
                onClickBack = null;
                animationController.AcceptSetRequestedStateIndex(0, () => {
                    switch (mode) {
                        case NewPlayerMode.Avatar:
                            ShowInputNameUI();
                            break;
                        case NewPlayerMode.CarPack:
                            ShowSelectCharacterUI();
                            break;
                        case NewPlayerMode.Confirm:
                            ShowSelectCarPackUI();
                            break;
                    }
                });
            });
        } else {
            animationController.AcceptSetRequestedStateIndex(0, () => {
                switch (mode) {
                    case NewPlayerMode.Avatar:
                        ShowInputNameUI();
                        break;
                    case NewPlayerMode.CarPack:
                        ShowSelectCharacterUI();
                        break;
                    case NewPlayerMode.Confirm:
                        ShowSelectCarPackUI();
                        break;
                }
            });
        }
    }
    #endregion

    #region Player Event Handling
    /// <summary>
    /// Shown on the confirm step and replaced only by a name that passes validation in the dialog.
    /// </summary>
    private string playerName = "Input Your Name";
    // interface게임을 위한 부분 시작
    public void ShowInputNameUI() {
        // Hides every other widget, both 3D objects and the text boxes, then asks for a name in a
        // dialog.
        mode = NewPlayerMode.Name;

        characterSelectTBPanel.SetActive(false);
        this.characterListScroller.gameObject.SetActive(false);
        btn_next.gameObject.SetActive(false);
        btn_back.gameObject.SetActive(false);
        ac_carPackSelectPanel.gameObject.SetActive(false);
        obj_carBoxs.gameObject.SetActive(false);
        obj_selectedCarPack.gameObject.SetActive(false);

        titleBox.Hide();
        dataBox.Hide();

        // Empty input and names with a space go to Notice, and HideDialog is called only for a
        // valid name. For example, "Kim Lee" is refused and "KimLee" is stored. Before
        // OnClickNext, the main controller is set to state 0; with mode still Name, it opens the
        // avatar step.
        dialogBox.ShowInputMsg("CREATE YOUR NAME", null, 0, () => {
            if (string.IsNullOrEmpty(dialogBox.InputText)) {
                Notice("Name cannot be empty!");
            } else if (CheckPlayerName(dialogBox.InputText)) {
                playerName = dialogBox.InputText;
                dialogBox.HideDialog(() => {
                    animationController.CurrentStateIndex = 0;
                    OnClickNext();
                });
            } else {
                Notice("Invalid character!");
            }
        });
    }

    // character selection UI
    public void ShowSelectCharacterUI() {
        mode = NewPlayerMode.Avatar;

        characterSelectTBPanel.SetActive(true);
        this.characterListScroller.gameObject.SetActive(true);
        btn_next.gameObject.SetActive(true);
        btn_back.gameObject.SetActive(true);
        ac_carPackSelectPanel.gameObject.SetActive(false);
        obj_carBoxs.gameObject.SetActive(false);
        obj_selectedCarPack.gameObject.SetActive(false);

        titleBox.ShowText("CHOOSE YOUR AVATAR");

        // Empties one layered animation slot of the main controller before requesting its enter
        // state 1.
        animationController.LayeredAnimations[0, 3] = null;
        animationController.RequestedStateIndex = 1;

        // The list and button-panel animations are reset to 0 and driven to 1, so their enter
        // replays on every visit to this step.
        RalmeroCustomLinearAnimation listScrollerAnim = this.characterListScroller.GetComponent<RalmeroCustomLinearAnimation>();
        listScrollerAnim.CurrentStateIndex = 0;
        listScrollerAnim.AcceptSetRequestedStateIndex(1, () => { });

        RalmeroAnimationController buttonsAnimController = this.characterSelectTBPanel.GetComponent<RalmeroAnimationController>();
        buttonsAnimController.CurrentStateIndex = 0;
        buttonsAnimController.RequestedStateIndex = 1;

        // The exit plays both animations back from 1 to 0 and deactivates the button panel when
        // the list animation ends. It calls the continuation right away, without waiting for them.
        onClickNext = (_callback) => {
            listScrollerAnim.CurrentStateIndex = 1;
            listScrollerAnim.AcceptSetRequestedStateIndex(0, () => {
                characterSelectTBPanel.SetActive(false);
            });

            buttonsAnimController.CurrentStateIndex = 1;
            buttonsAnimController.RequestedStateIndex = 0;

            _callback();
        };

        // Back shares Next's exit animations.
        onClickBack = onClickNext;

        // Shows the avatar last chosen; selectedCharIdx starts at 0.
        dataBox.ShowText(strs_avatarNameKey[selectedCharIdx], strs_avatarDescKey[selectedCharIdx]);
    }

    // car selection UI
    public void ShowSelectCarPackUI() {
        mode = NewPlayerMode.CarPack;

        // Rebuilds the selected-pack display from the current index before the carousel is shown.
        SelectCarPack(selectedCarPackIdx);

        characterSelectTBPanel.SetActive(false);
        this.characterListScroller.gameObject.SetActive(false);
        btn_next.gameObject.SetActive(true);
        btn_back.gameObject.SetActive(true);
        ac_carPackSelectPanel.gameObject.SetActive(true);
        // The camera jumps to the carousel's first camera point.
        main3dCam.transform.position = obj_carBoxs.cameraPoint[0].position;
        main3dCam.transform.eulerAngles = obj_carBoxs.cameraPoint[0].eulerAngles;
        obj_carBoxs.gameObject.SetActive(true);
        obj_selectedCarPack.gameObject.SetActive(false);

        MainUIController.Instance.BackgroundController.SetAvatarVisible(false);

        titleBox.ShowText("SELECT YOUR CAR");

        animationController.CurrentStateIndex = 0;
        animationController.RequestedStateIndex = 1;

        dataBox.ShowText(strs_carNameKey[selectedCarPackIdx], strs_carDescKey[selectedCarPackIdx]);

        // rotating stays true until the carousel's enter animation finishes, so drags are ignored
        // while it plays.
        RalmeroAnimationController carsAnimController = obj_carBoxs.targetObject.GetComponent<RalmeroAnimationController>();
        rotating = true;
        carsAnimController.CurrentStateIndex = 0;
        carsAnimController.AcceptSetRequestedStateIndex(1, delegate () {
            rotating = false;
        });

        RalmeroAnimationController buttonsAnimController = ac_carPackSelectPanel.GetComponent<RalmeroAnimationController>();
        buttonsAnimController.CurrentStateIndex = 0;
        buttonsAnimController.RequestedStateIndex = 1;

        // The exit reverses one carousel layer and the button panel from 1 to 0, then continues at
        // once.
        onClickNext = (_callback) => {
            carsAnimController.LayeredAnimations[0, 0].CurrentStateIndex = 1;
            carsAnimController.LayeredAnimations[0, 0].AcceptSetRequestedStateIndex(0, () => { });

            buttonsAnimController.CurrentStateIndex = 1;
            buttonsAnimController.RequestedStateIndex = 0;

            _callback();
        };

        onClickBack = onClickNext;
    }

    public void ShowConfirmUI() {
        mode = NewPlayerMode.Confirm;

        // Rebuilds the display from the index the carousel settled on.
        SelectCarPack(selectedCarPackIdx);

        characterSelectTBPanel.SetActive(false);
        this.characterListScroller.gameObject.SetActive(false);
        btn_next.gameObject.SetActive(true);
        btn_back.gameObject.SetActive(true);
        ac_carPackSelectPanel.gameObject.SetActive(false);
        obj_carBoxs.gameObject.SetActive(false);
        main3dCam.transform.position = obj_selectedCarPack.cameraPoint[0].position;
        main3dCam.transform.eulerAngles = obj_selectedCarPack.cameraPoint[0].eulerAngles;
        obj_selectedCarPack.gameObject.SetActive(true);

        // Shows the chosen avatar in the background and replays its enter animation from 0 to 1.
        MainUIController.Instance.BackgroundController.SetAvatar(selectedCharIdx, true);
        MainUIController.Instance.BackgroundController.AvatarEnterAnim.CurrentStateIndex = 0;
        MainUIController.Instance.BackgroundController.AvatarEnterAnim.RequestedStateIndex = 1;

        RalmeroCustomLinearAnimation carAnim = obj_selectedCarPack.targetObject.GetComponent<RalmeroCustomLinearAnimation>();
        // Captured before the car animation moves the object, so the exit can put it back for a
        // later visit.
        Vector3 memorizedPos = obj_selectedCarPack.targetObject.transform.position;

        carAnim.CurrentStateIndex = 0;
        carAnim.RequestedStateIndex = 1;

        titleBox.ShowText(string.Empty);

        animationController.CurrentStateIndex = 0;
        animationController.RequestedStateIndex = 1;

        // Pairs the entered name with the chosen pack's name key.
        dataBox.ShowText(playerName, strs_carNameKey[selectedCarPackIdx]);

        // The exit reverses the car and avatar animations. Once the avatar has left, the display
        // is hidden and the car is returned to memorizedPos.
        onClickNext = (_callback) => {
            carAnim.CurrentStateIndex = 1;
            carAnim.RequestedStateIndex = 0;

            MainUIController.Instance.BackgroundController.AvatarEnterAnim.CurrentStateIndex = 1;
            MainUIController.Instance.BackgroundController.AvatarEnterAnim.AcceptSetRequestedStateIndex(0, () => {
                obj_selectedCarPack.gameObject.SetActive(false);
                obj_selectedCarPack.targetObject.transform.position = memorizedPos;
            });

            _callback();
        };

        onClickBack = onClickNext;
    }
    // interface 게임을 위한 부분 끝
    #endregion

    #region Choice Character
    private int selectedCharIdx;
    public void SelectCharactor(int idx) {
        // Only stores the index; the data box shows it on the next ShowSelectCharacterUI.
        if (selectedCharIdx == idx) return;

        selectedCharIdx = idx;
    }
    #endregion

    #region Input Name
    public void Notice(string msg) {
    }

    /// <summary>
    /// The caller checks for empty input first; this method only refuses names that contain a
    /// space, so "A B" gives false.
    /// </summary>
    public bool CheckPlayerName(string pName) {
        if (!pName.Contains(" ")) return true;

        return false;
    }
    #endregion

    #region Object relatively Methdods
    /// <summary>
    /// Rotates the carousel to the selected pack at 120 degrees per pack, which assumes three
    /// packs. The duration scales with the angle: with a RotationTimePerCar of 0.5, a 120 degree
    /// gap takes 0.5 seconds.
    /// </summary>
    protected IEnumerator SelectCarRotation() {
        // Both quaternions start as the current rotation, then the target's Euler angles are
        // replaced with a Y of index × 120, so index 2 gives 240.
        Quaternion startQuaternion = obj_carBoxs.targetObject.transform.rotation;
        Quaternion targetQuaternion = obj_carBoxs.targetObject.transform.rotation;
        targetQuaternion.eulerAngles = new Vector3(0f, selectedCarPackIdx * 120f, 0f);

        float distanceDegree;
        // Target 0 measures whichever way round is shorter: 60 degrees from 300, and 100 degrees
        // from 100.
        if (selectedCarPackIdx == 0) {
            if (startQuaternion.eulerAngles.y >= 180f) {
                distanceDegree = 360f - startQuaternion.eulerAngles.y; // 360 - src
            } else {
                distanceDegree = startQuaternion.eulerAngles.y; // src - 0
            }
        } else {
            // Other targets measure the shorter way around too, so 10 to 240 degrees counts 130.
            distanceDegree = Mathf.Abs(startQuaternion.eulerAngles.y - (selectedCarPackIdx * 120f));
            if (distanceDegree > 180f) {
                distanceDegree = 360f - distanceDegree;
            }
        }

        // With RotationTimePerCar 0.5, a 60 degree gap lasts 0.25 s. A zero gap gives phaseTime 0,
        // the loop is skipped, and the rotation snaps straight to the target.
        float phaseTime = (distanceDegree / 120f) * RotationTimePerCar;
        // Each iteration moves one frame, easing the blend through the curve from the elapsed
        // fraction.
        for (float timePassed = 0f; timePassed < phaseTime; timePassed += Time.deltaTime) {
            float completionRatio = timePassed / phaseTime;
            float lerpRatio = SelectCarRotateAnimCurve.Evaluate(completionRatio);

            obj_carBoxs.targetObject.transform.rotation = Quaternion.Lerp(startQuaternion, targetQuaternion, lerpRatio);
            yield return null;
        }
        // Lands exactly on the target even if the last frame stopped short, then clearing rotating
        // lets drags in again.
        obj_carBoxs.targetObject.transform.rotation = targetQuaternion;
        rotating = false;
    }
    #endregion

    #region Car selection panel Event Handling
    ObjectWithCamersPoint obj_selectedCarPack;
    int selectedCarPackIdx;
    public ObjectWithCamersPoint obj_carBoxs;
    Camera main3dCam;

    /// <summary>
    /// Records the drag in dragAnalyser and turns the carousel live. Half the UI camera's width
    /// turns it 120 degrees, so on 1920 px a -480 px delta gives 0.5 and +60 degrees.
    /// </summary>
    void OnDragCarPack(Vector2 delta) {
        if (!rotating) {
            // analyser를 사용해 방향을 체크한다.
            if (dragAnalyser == null)
                dragAnalyser = new DragAnalyser(delta);
            else
                dragAnalyser.AddFrameDelta(delta);

            // pixelWidth is an int, so the halving is integer division: 1921 px gives 960.
            float percentage = -delta.x / (MainUIController.Instance.FrontUICanvas.worldCamera.pixelWidth / 2);
            obj_carBoxs.targetObject.transform.Rotate(Vector3.up, percentage * 120f);
        }
    }

    /// <summary>
    /// A release with no recorded drag, such as one begun while rotating, is ignored.
    /// </summary>
    void OnEndDragCarPack(Vector2 delta) {
        if (dragAnalyser == null) return;

        rotating = true;

        bool horizontalDirection = true;
        // Direction is taken before the release delta is added, so the last frame cannot flip it.
        if (dragAnalyser.TotalDelta.x >= 0)
            horizontalDirection = true; // 오른쪽
        else
            horizontalDirection = false; // 왼쪽

        // 끝났을 때 자동으로 최대한 가까운 위치로 이동한다.
        dragAnalyser.AddFrameDelta(delta);
        // Steps are floor((|total| + w/4) / (w/2)), which rounds to the nearest pack width. On
        // 1920 px, 700 px gives floor(1180/960) = 1 and 400 px gives 0. Rightward drags pass
        // -steps to IndexLoop and leftward drags pass +steps.
        float totalCount = Mathf.Abs(dragAnalyser.TotalDelta.x);
        totalCount += MainUIController.Instance.FrontUICanvas.worldCamera.pixelWidth / 4;

        int steps = Mathf.FloorToInt(totalCount / (MainUIController.Instance.FrontUICanvas.worldCamera.pixelWidth / 2));

        if (horizontalDirection)
            selectedCarPackIdx = MathGeneral.IndexLoop(targetRotateValue.Length, selectedCarPackIdx, -steps);
        else
            selectedCarPackIdx = MathGeneral.IndexLoop(targetRotateValue.Length, selectedCarPackIdx, steps);

        // Cleared so the next drag starts a fresh analyser.
        dragAnalyser = null;

        // rotating, set above, stays true until the coroutine finishes.
        StartCoroutine(SelectCarRotation());

        dataBox.ShowText(strs_carNameKey[selectedCarPackIdx], strs_carDescKey[selectedCarPackIdx]);
    }

    /// <summary>
    /// Wraps forward (the last index goes to 0) and tweens the carousel to that entry's angle.
    /// rotating is cleared on completion but not set here.
    /// </summary>
    public void SelectNextCar() {
        selectedCarPackIdx++;
        if (selectedCarPackIdx >= targetRotateValue.Length) selectedCarPackIdx = 0;

        TweenBridge.rotate(obj_carBoxs.targetObject, new Vector3(0f, targetRotateValue[selectedCarPackIdx]), RotationTimePerCar).setOnComplete(() => { rotating = false; });
    }

    /// <summary>
    /// Wraps backward, from 0 to the last index.
    /// </summary>
    public void SelectPrevCar() {
        selectedCarPackIdx--;
        if (selectedCarPackIdx < 0) selectedCarPackIdx = targetRotateValue.Length - 1;

        TweenBridge.rotate(obj_carBoxs.targetObject, new Vector3(0f, targetRotateValue[selectedCarPackIdx]), RotationTimePerCar).setOnComplete(() => { rotating = false; });
    }

    public void SelectCurrentCar() {
        TweenBridge.rotate(obj_carBoxs.targetObject, new Vector3(0f, targetRotateValue[selectedCarPackIdx]), RotationTimePerCar).setOnComplete(() => { rotating = false; });
    }

    /// <summary>
    /// Clones the carousel child named "Car" plus the two-digit index + 1, so index 0 gives Car01.
    /// It copies the old display object's transform onto the clone, destroys the old object and
    /// parents the clone under the display root. Destroy is deferred to the end of the frame.
    /// </summary>
    public void SelectCarPack(int idx) {
        selectedCarPackIdx = idx;
        Transform originalCarPackObject = obj_carBoxs.targetObject.transform.Find("Car" + (selectedCarPackIdx + 1).ToString("00"));
        Transform temp = obj_selectedCarPack.targetObject.transform;
        Transform newCarPackObject = (Transform)Instantiate(originalCarPackObject);

        General.TransformCopy(temp, newCarPackObject);
        Destroy(obj_selectedCarPack.targetObject);
        obj_selectedCarPack.targetObject = newCarPackObject.gameObject;
        newCarPackObject.SetParent(obj_selectedCarPack.transform);
    }
    #endregion

    #region Getters
    /// <summary>
    /// Holds the placeholder text until a valid name is entered.
    /// </summary>
    public string GetPlayerNameValue() { return playerName; }

    public int GetSelectedCharIdx() { return selectedCharIdx; }
    public int GetSelectedCarPackIdx() { return selectedCarPackIdx; }
    #endregion
}
