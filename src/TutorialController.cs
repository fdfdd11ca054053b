/*
 * Runs a step-by-step tutorial from a JSON array held in teamTutorialData, where each entry is a
 * dictionary with "type", "value" and "state" strings. StartTutorial resumes from a saved step
 * rounded down to a checkpoint and loads that entry, and Init subscribes OnPanelsAdded so that UI
 * state-machine changes reach OnStateChange. OnStateChange runs the current entry only when the
 * active UI state equals the entry's "state". Dialog and button actions show the tutorial popup,
 * whose onTutorialEnd callback is handleOnTutorialEnd; that method repeats the highlighted click,
 * saves the advanced step and loads the next entry. A connectStep queue walks a resumed player
 * through prerequisite clicks first, and EndTutorial runs once the steps run out.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class TutorialController : Ralmero.RalmeroSingleton<TutorialController>
{
    /// <summary>
    /// Set by Init; StartTutorial calls Init only while this is still false.
    /// </summary>
    private bool _ready;
    /// <summary>
    /// These three fields hold the current entry: tutorialType picks the handler ("dialog",
    /// "button" or "event"), tutorialValue names the action or localization key, and targetState is
    /// the UI state in which the entry must run.
    /// </summary>
    private string tutorialType = string.Empty;
    private string tutorialValue = string.Empty;
    private string targetState = string.Empty;
    /// <summary>
    /// Last UI state name passed on by OnPanelsAdded, so repeated panel additions inside one state
    /// call OnStateChange only once.
    /// </summary>
    private string lastEnterState = string.Empty;

    /// <summary>
    /// JSON text that Init parses into tutorialData; the top-level value must be an array of entry
    /// objects for the cast there to succeed.
    /// </summary>
    [SerializeField]
    private string teamTutorialData;

    private List<object> tutorialData;

    /// <summary>
    /// Index into tutorialData of the current entry; handleOnTutorialEnd saves it after each
    /// advance so StartTutorial can resume from it.
    /// </summary>
    private int tutorialStep;

    /// <summary>
    /// Guards EndTutorial so that the analytics event and the panel teardown happen at most once.
    /// </summary>
    private bool endTutorial;

    private TutorialPopup tutPopup;

    /// <summary>
    /// Set by StartTutorial and cleared on the first visit to the "Main" state whose entry targets
    /// some other state, where the resume prompt is shown.
    /// </summary>
    private bool firstStep;

    /// <summary>
    /// True while handleOnTutorialEnd is performing a queued connectStep value instead of the
    /// stored entry; in that case the step index is not advanced.
    /// </summary>
    private bool connecting;

    /// <summary>
    /// Queue of button values performed before the stored entry. OnStateChange fills it only when
    /// resuming at "Main" with a button entry that targets "PartSelect".
    /// </summary>
    private List<string> connectStep;

    public List<object> TutorialData
    {
        get { return tutorialData; }
    }

    public int TutorialStep
    {
        get { return tutorialStep; }
    }

    public static TutorialController Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Subscribes to panel additions and parses the tutorial JSON. tutorialData is parsed only
    /// while it is null, so an existing list is kept.
    /// </summary>
    public void Init()
    {
        MainUIController.Instance.onPanelsAdded += OnPanelsAdded;
        if (tutorialData == null)
        {
            tutorialData = (List<object>)Json.Deserialize(teamTutorialData);
        }

        _ready = true;
    }

    protected void Awake()
    {
        EstablishRalmeroSingleton(this);
    }

    /// <summary>
    /// Reached from handleOnTutorialEnd after the last entry, or from OnStateChange when the index
    /// is past the end. It logs a "tutorial" analytics event with finished set to "true", marks the
    /// UI tutorial as done, and removes the tutorial panel and any dim background panel.
    /// </summary>
    private void EndTutorial()
    {
        if (endTutorial)
        {
            return;
        }

        Aether.AnalyticsService aService = Aether.SDK.getService("analytics") as Aether.AnalyticsService;
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("finished", "true");
        aService.LogEvent("tutorial", data);

        MainUIController.Instance.TutorialDone = true;
        MainUIController.Instance.DestroyPanelView(MainUIController.PanelViewID.Tutorial);
        UIPanelView _panelView = MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PopPanelDimBackground);
        if (_panelView != null)
        {
            MainUIController.Instance.DestroyPanelView(MainUIController.PanelViewID.PopPanelDimBackground);
        }

        endTutorial = true;
    }

    /// <summary>
    /// Does nothing once the player data marks the tutorial as done.
    /// </summary>
    public void StartTutorial()
    {
        if (!GameDataManager.PlayerDataManager.TutorialDone)
        {
            if (!_ready)
            {
                Init();
            }

            // The popup must exist before any dialog or button action runs, because every action
            // method and the dim helpers use tutPopup.
            tutPopup = (TutorialPopup)MainUIController.Instance.AddPanelView(MainUIController.PanelViewID.Tutorial);
            tutPopup.SetMessage(Ralmero.Localization.RalmeroDynamicLocalizer.Get("CONTINUE_TUTORIAL"));
            tutPopup.onTutorialEnd = handleOnTutorialEnd;
            tutorialStep = GameLocalSaveManager.LoadTutorialStep();
            firstStep = true;
            // The saved step is rounded down to the start of its checkpoint range. For example, a
            // saved 25 falls in 22..30 and resumes at 22, and a saved 17 falls in 16..21 and
            // resumes at 14. A saved 60 is kept, and anything above 60 resumes at 60.
            if (tutorialStep < 8)
            {
                tutorialStep = 0;
            }
            else if (tutorialStep < 16)
            {
                tutorialStep = 8;
            }
            else if (tutorialStep < 22)
            {
                tutorialStep = 14;
            }
            else if (tutorialStep < 31)
            {
                tutorialStep = 22;
            }
            else if (tutorialStep < 39)
            {
                tutorialStep = 31;
            }
            else if (tutorialStep < 47)
            {
                tutorialStep = 39;
            }
            else if (tutorialStep < 54)
            {
                // For saved steps 47 to 53, a player who already holds a free motor part is sent
                // back to 39; otherwise the player resumes at 47.
                if (GameDataManager.PlayerDataManager.GetFreeParts(PartsType.motor).Count >= 1)
                {
                    tutorialStep = 39;
                }
                else
                {
                    tutorialStep = 47;
                }
            }
            else if (tutorialStep < 60)
            {
                tutorialStep = 54;
            }
            else if (tutorialStep > 60)
            {
                tutorialStep = 60;
            }

            // Only loads the resume entry, and tutorialData must hold this index. The entry runs
            // later, when OnStateChange sees its state or shows the resume dialog at "Main".
            Dictionary<string, object> tutorialDictionary = (Dictionary<string, object>)tutorialData[tutorialStep];
            tutorialType = (string)tutorialDictionary["type"];
            tutorialValue = (string)tutorialDictionary["value"];
            targetState = (string)tutorialDictionary["state"];
        }
    } //end StartTutorial

    /// <summary>
    /// Completes the current action. For a button entry it performs, on the matching panel, the
    /// click that DoTutorialButtonAction highlighted. If connectStep has entries, the front one is
    /// removed and performed instead and the method stops there. Otherwise the step index is
    /// incremented and saved, and the next entry is loaded; past the end, the tutorial ends.
    /// </summary>
    private void handleOnTutorialEnd()
    {
        // Captured before the next entry overwrites targetState, for the same-state check below.
        string last = targetState;
        connecting = false;
        string value = tutorialValue;

        // For example, with a queue of Custom, EditCar and SelectMotor, the first three
        // completions click those buttons in turn while tutorialStep stays put. The fourth
        // completion performs tutorialValue and advances.
        if (connectStep != null)
        {
            if (connectStep.Count > 0)
            {
                connecting = true;
                value = connectStep[0];
                connectStep.RemoveAt(0);
            }
        }

        // Each value string here must match the one used in DoTutorialButtonAction, so that the
        // control clicked is the one that was highlighted. For example, SelectCar clicks
        // InternalButtonAry[4], the button highlighted there.
        if (tutorialType == "button")
        {
            if (value == "Race")
            {
                MainUIController.MenuPair.GoToShortcut(MenuShortcut.MenuBtnIdx.RACE);
            }
            else if (value == "Custom")
            {
                MainUIController.MenuPair.GoToShortcut(MenuShortcut.MenuBtnIdx.CUSTOMIZE);
            }
            else if (value == "TutAct")
            {
                ActMenuView panel = (ActMenuView)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.ActMenu);
                panel.ForceActSelect(0);
            }
            else if (value == "TutStage")
            {
                StageMenuView panel = (StageMenuView)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.StageMenu);
                panel.ForceStageSelect(0);
            }
            else if (value == "SelectCar")
            {
                CarSelect3DWorldPanel panel = (CarSelect3DWorldPanel)MainUIController.Instance
                    .GetPanelView(MainUIController.PanelViewID.CarSelect3DWorld);
                panel.InternalButtonAry[4].AtClick();
            }
            else if (value == "EditCar")
            {

                CarSelect3DWorldPanel panel = (CarSelect3DWorldPanel)MainUIController.Instance
                    .GetPanelView(MainUIController.PanelViewID.CarSelect3DWorld);
                panel.ForceClickButtonEvent(0);
            }
            else if (value == "SelectMotor")
            {
                TypeSelectPanel panel = (TypeSelectPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.TypeSelect);
                panel.ForceTypeSelect(2);
            }
            else if (value == "LastNewPart")
            {
                PartsSelectPanel panel = (PartsSelectPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartSelect);
                // Uses the last free motor part name, the same cell that DoTutorialButtonAction
                // highlights for LastNewPart; the list must hold at least one part.
                List<string> partNames = GameDataManager.PlayerDataManager.GetFreeParts(PartsType.motor);
                PartSelectCell _newCell = panel.GetPartCell(partNames[partNames.Count - 1]);
                _newCell.InvokeClickButton();
            }
            else if (value == "EquipPart")
            {
                PartsSelectPanel panel = (PartsSelectPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartSelect);
                panel.InternalButtonAry[0].AtClick();
            }
            else if (value == "EditPart")
            {
                PartsSelectPanel panel = (PartsSelectPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartSelect);
                panel.InternalButtonAry[1].AtClick();
            }
            else if (value == "UpgradePart")
            {
                PartDetailPanel panel = (PartDetailPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartDetail);
                panel.ForceMenuBtnsClicked(0);
            }
            else if (value == "LastNewUpgrade")
            {
                PartUpgradePanel panel = (PartUpgradePanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartUpgrade);

                List<string> _pNames = GameLocalSaveManager.LastNewParts;
                PartSelectCell _newCell = panel.GetPartCell(_pNames[_pNames.Count - 1]);
                _newCell.InvokeClickButton();
            }
            else if (value == "FreeItem")
            {
                PartUpgradePanel panel = (PartUpgradePanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartUpgrade);
                // FreeItem uses the first free motor part, whereas LastNewPart uses the last.
                List<string> freeMotor = GameDataManager.PlayerDataManager.GetFreeParts(PartsType.motor);
                PartSelectCell _newCell = panel.GetPartCell(freeMotor[0]);
                _newCell.InvokeClickButton();
            }
            else if (value == "ConfirmUpgrade")
            {
                PartUpgradePanel panel = (PartUpgradePanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartUpgrade);
                panel.ForceUpgrade();
            }
            else if (value == "Decompose")
            {
                PartDetailPanel panel = (PartDetailPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartDetail);
                panel.ForceMenuBtnsClicked(3);
            }
            else if (value == "Mod")
            {
                PartDetailPanel panel = (PartDetailPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartDetail);
                panel.ForceMenuBtnsClicked(1);
            }
            else if (value == "ModSlot01")
            {
                PartModPanel panel = (PartModPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartMod);
                panel.ForceModSlot(0);
            }
            else if (value == "Shop")
            {
                MainUIController.MenuPair.GoToShortcut(MenuShortcut.MenuBtnIdx.SHOP);
                MainUIController.Instance.MoveToAction("SHOP");
            }
            else if (value == "Draw")
            {
                ShopPanelView panel = (ShopPanelView)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.Shop);
                panel.ForceClickButtonEvent(0);
            }
            else if (value == "DrawItem01")
            {
                DrawPanelView panel = (DrawPanelView)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.Draw);
                panel.GetPackageCell(0).WdBtns[0].AtClick();
            }
        }

        // A consumed connectStep value returns here, so the stored step is neither advanced nor
        // saved.
        if (connecting)
        {
            return;
        }

        // Saved before the next entry loads, so a restart resumes from here after StartTutorial's
        // rounding.
        tutorialStep++;
        GameLocalSaveManager.SaveTutorialStep(tutorialStep);
        if (tutorialStep < tutorialData.Count)
        {
            Dictionary<string, object> tutorialDictionary = (Dictionary<string, object>)tutorialData[tutorialStep];
            tutorialType = (string)tutorialDictionary["type"];
            tutorialValue = (string)tutorialDictionary["value"];
            targetState = (string)tutorialDictionary["state"];

            // When both entries target the same UI state, no state change will arrive to start the
            // next one, so it is run here. When they differ, the next entry waits for
            // OnPanelsAdded.
            if (last == targetState)
            {
                OnStateChange(targetState);
            }

        }
        else
        {
            EndTutorial();
        }
    }

    /// <summary>
    /// Handler for MainUIController.onPanelsAdded. It reads the UI state machine's active state and
    /// forwards it only when it differs from the last state forwarded.
    /// </summary>
    private void OnPanelsAdded()
    {
        string _s = MainUIController.Instance.UIFsm.ActiveStateName;
        if (lastEnterState != _s)
        {
            lastEnterState = _s;
            OnStateChange(_s);
        }
    }

    /// <summary>
    /// The target-state check comes first, so the "StoryBeforeRace", "Main" and connect branches
    /// apply only while the current entry targets another state. An index past the end of
    /// tutorialData ends the tutorial instead.
    /// </summary>
    private void OnStateChange(string currentState)
    {
        if (tutorialStep < tutorialData.Count)
        {
            RalmeroDebug.Log("tutorialStep:" + tutorialStep +
                             " tutorialValue:" + tutorialValue);
            if (currentState == targetState)
            {
                if (tutorialType == "dialog")
                {
                    DoTutorialDialogAction(tutorialValue);
                }
                else if (tutorialType == "button")
                {
                    DoTutorialButtonAction(tutorialValue);
                }
                else if (tutorialType == "event")
                {
                    DoEventAction(tutorialValue);
                }
            }
            else if (currentState == "StoryBeforeRace")
            {
                HideDimPanel();
            }
            else if (currentState == "Main")
            {
                // On the first "Main" visit after StartTutorial, a dialog entry runs as is, and a
                // button entry is replaced by the CONTINUE_TUTORIAL dialog. Completing that dialog
                // calls handleOnTutorialEnd, which then performs a click.
                if (firstStep)
                {
                    firstStep = false;
                    if (tutorialType == "dialog")
                    {
                        DoTutorialDialogAction(tutorialValue);
                    }
                    else if (tutorialType == "button")
                    {
                        // For example, when resuming at a button step that targets PartSelect,
                        // completing the dialog clicks Custom. Each later state change then
                        // highlights the next queued button, EditCar and then SelectMotor, and
                        // once the UI reaches PartSelect the stored entry runs.
                        if (targetState == "PartSelect")
                        {
                            connectStep = new List<string>();
                            connectStep.Add("Custom");
                            connectStep.Add("EditCar");
                            connectStep.Add("SelectMotor");
                            DoTutorialDialogAction("CONTINUE_TUTORIAL");
                        }
                        else
                        {
                            // For any other button entry, completing the dialog makes
                            // handleOnTutorialEnd perform the stored entry's value and advance the
                            // step.
                            DoTutorialDialogAction("CONTINUE_TUTORIAL");
                        }
                    }
                }

            }
            else
            {
                // Outside the target state, a pending connect chain highlights its next queued
                // button, and the flag is cleared once the queue is empty.
                if (connecting)
                {
                    if (connectStep.Count == 0)
                    {
                        connecting = false;
                    }
                    else
                    {
                        DoTutorialButtonAction(connectStep[0]);
                    }
                }
            }
        }
        else
        {
            EndTutorial();
        }
    } // end OnStateChange

    /// <summary>
    /// Dims the screen and shows the localized text for the key in the tutorial popup.
    /// </summary>
    private void DoTutorialDialogAction(string actionValue)
    {
        ShowDimPanel();
        tutPopup.RunDialogTutorial(Ralmero.Localization.RalmeroDynamicLocalizer.Get(actionValue));
    } //DoTutorialDialogAction

    /// <summary>
    /// Only "Result" is handled: the step completes when the race manager next shows results. The
    /// assignment replaces any earlier onShowResult callback.
    /// </summary>
    private void DoEventAction(string actionValue)
    {
        if (actionValue == "Result")
        {
            RaceManager.Instance.onShowResult = delegate
            {
                handleOnTutorialEnd();
            };
        }
    } //DoEventAction

    /// <summary>
    /// Highlights the control the player must press through tutPopup.RunButtonTutorial;
    /// handleOnTutorialEnd, wired as the popup's onTutorialEnd, then repeats the click. Controls on
    /// panels that are still animating are highlighted only from their enter-animation or
    /// detail-animation events. DashStart, NormalStart and Wait need no press and complete at once,
    /// and the confirm values complete when a panel's leave animation ends.
    /// </summary>
    private void DoTutorialButtonAction(string actionValue)
    {

        if (actionValue == "Race")
        {
            ShowDimPanel();
            UIPanelView M = MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.ShortcutMenu);
            tutPopup.RunButtonTutorial(M.ButtonList[1], false);
        }
        else if (actionValue == "TutAct")
        {
            ShowDimPanel();
            ActMenuView panel = (ActMenuView)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.ActMenu);
            // The focused act button is read only after the panel's enter animation finishes.
            panel.OnEnterAnimComplete += delegate
            {
                tutPopup.RunButtonTutorial(panel.GetFocusActButton(), false);
            };
        }
        else if (actionValue == "TutStage")
        {
            ShowDimPanel();
            StageMenuView panel = (StageMenuView)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.StageMenu);
            panel.OnEnterAnimComplete += delegate
            {
                tutPopup.RunButtonTutorial(panel.GetFocusStageButton(), false);
            };
        }
        else if (actionValue == "SelectCar")
        {
            ShowDimPanel();
            CarSelect3DWorldPanel panel = (CarSelect3DWorldPanel)MainUIController.Instance
                .GetPanelView(MainUIController.PanelViewID.CarSelect3DWorld);
            // Highlights InternalButtonAry[4] once the car detail animation ends, the same button
            // that handleOnTutorialEnd clicks for SelectCar.
            panel.carDetailAnimationEnd += delegate (bool show) 
                    {
                        tutPopup.RunButtonTutorial(panel.InternalButtonAry[4].Btn, false);
                    };
        }
        else if (actionValue == "DashStart")
        {
            HideDimPanel();
            // DashStart and NormalStart disable the panel's first button and complete the step
            // immediately. DashStart then starts the panel's own tutorial, while NormalStart
            // passes 0.5 to SetTimeOut.
            RaceStatusPanelView panel = (RaceStatusPanelView)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.RaceStatus);
            panel.ButtonList[0].interactable = false;
            panel.StartTutorial();
            handleOnTutorialEnd();
        }
        else if (actionValue == "NormalStart")
        {
            HideDimPanel();
            RaceStatusPanelView panel = (RaceStatusPanelView)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.RaceStatus);
            panel.ButtonList[0].interactable = false;
            panel.SetTimeOut(0.5f);
            handleOnTutorialEnd();
        }
        else if (actionValue == "Wait")
        {
            // Completes immediately with the dim hidden, so the next entry starts as soon as its
            // state is reached.
            HideDimPanel();
            handleOnTutorialEnd();
        }
        else if (actionValue == "Custom")
        {
            ShowDimPanel();
            UIPanelView M = MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.ShortcutMenu);
            tutPopup.RunButtonTutorial(M.ButtonList[2]);
        }
        else if (actionValue == "EditCar")
        {
            ShowDimPanel();
            CarSelect3DWorldPanel panel = (CarSelect3DWorldPanel)MainUIController.Instance
                .GetPanelView(MainUIController.PanelViewID.CarSelect3DWorld);
            panel.carDetailAnimationEnd += delegate (bool show) 
            {
                        tutPopup.RunButtonTutorial(panel.InternalButtonAry[0].Btn);
            };
        }
        else if (actionValue == "SelectMotor")
        {
            ShowDimPanel();
            TypeSelectPanel panel = (TypeSelectPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.TypeSelect);
            panel.OnEnterAnimComplete += delegate 
            {
                // After the enter animation, focus is requested on type 2. The highlight appears
                // only when the focus callback reports index 2, the type that handleOnTutorialEnd
                // selects for SelectMotor.
                panel.onTypeFocused += delegate (int idx) 
                        {
                            if (idx == 2)
                            {
                                tutPopup.RunButtonTutorial(panel.GetTypeButton(2), false);
                            }
                        };
                panel.SetTypeFocused(2);
            };
        }
        else if (actionValue == "LastNewPart")
        {
            ShowDimPanel();
            PartsSelectPanel panel = (PartsSelectPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartSelect);
            panel.OnEnterAnimComplete += delegate 
            {
                List<string> partNames = GameDataManager.PlayerDataManager.GetFreeParts(PartsType.motor);
                PartSelectCell newCell = panel.GetPartCell(partNames[partNames.Count - 1]);
                tutPopup.RunButtonTutorial(newCell.Button);
            };
        }
        else if (actionValue == "EquipPart")
        {
            ShowDimPanel();
            PartsSelectPanel panel = (PartsSelectPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartSelect);
            // EquipPart highlights only when the view is already ready; it has no enter-animation
            // branch.
            if (panel.IsViewReady)
            {
                tutPopup.RunButtonTutorial(panel.InternalButtonAry[0].Btn, true);
            }
        }
        else if (actionValue == "EditPart")
        {
            ShowDimPanel();
            PartsSelectPanel panel = (PartsSelectPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartSelect);
            if (panel.IsViewReady)
            {
                tutPopup.RunButtonTutorial(panel.InternalButtonAry[1].Btn, true);
            }
            else
            {
                panel.OnEnterAnimComplete += delegate
                {
                    tutPopup.RunButtonTutorial(panel.InternalButtonAry[1].Btn, true);
                };
            }
        }
        else if (actionValue == "UpgradePart")
        {
            ShowDimPanel();
            PartDetailPanel panel = (PartDetailPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartDetail);
            panel.OnEnterAnimComplete += delegate 
            {
                tutPopup.RunButtonTutorial(panel.PartsDetailsBox.GetButton(PartsDetailsBox.MenuBtnIdx.Upgrade));
            };
        }
        else if (actionValue == "LastNewUpgrade")
        {
            ShowDimPanel();
            PartUpgradePanel panel = (PartUpgradePanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartUpgrade);
            panel.OnEnterAnimComplete += delegate 
            {
                // Highlights the cell named by the last entry of
                // GameLocalSaveManager.LastNewParts, the same cell that handleOnTutorialEnd clicks
                // for LastNewUpgrade.
                List<string> _pNames = GameLocalSaveManager.LastNewParts;
                PartSelectCell newCell = panel.GetPartCell(_pNames[_pNames.Count - 1]);
                tutPopup.RunButtonTutorial(newCell.Button);
            };
        }
        else if (actionValue == "ConfirmUpgrade")
        {
            ShowDimPanel();
            PartUpgradePanel panel = (PartUpgradePanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartUpgrade);
            tutPopup.RunButtonTutorial(panel.InternalButtonAry[0].Btn, false, true);
        }
        else if (actionValue == "ConfirmPopup")
        {
            ShowDimPanel();
            // The popup is locked down: cancelling and the back button are turned off, and its
            // second button is disabled. The player is left with the remaining path, and the step
            // completes when the popup's leave animation ends.
            ConfirmPopup top = (ConfirmPopup)PopupController.GetCurrentTopPupup();
            top.CanCancel = false;
            top.MenuBackButtonHandled = false;
            top.InternalButtonAry[1].Btn.interactable = false;
            top.OnLeaveAnimComplete += delegate 
            {
                handleOnTutorialEnd();
            };
        }
        else if (actionValue == "FreeItem")
        {
            ShowDimPanel();
            PartUpgradePanel panel = (PartUpgradePanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartUpgrade);
            panel.OnEnterAnimComplete += delegate
            {
                List<string> freeMotor = GameDataManager.PlayerDataManager.GetFreeParts(PartsType.motor);
                PartSelectCell newCell = panel.GetPartCell(freeMotor[0]);
                tutPopup.RunButtonTutorial(newCell.Button);
            };
        }
        else if (actionValue == "Decompose")
        {
            ShowDimPanel();
            PartDetailPanel panel = (PartDetailPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartDetail);
            panel.OnEnterAnimComplete += delegate 
            {
                tutPopup.RunButtonTutorial(panel.PartsDetailsBox.GetButton(PartsDetailsBox.MenuBtnIdx.Decompose));
            };
        }
        else if (actionValue == "ConfirmDecompose")
        {
            ShowDimPanel();
            // Same pattern as ConfirmPopup, on the item list popup with its first button disabled.
            ItemListPopup top = (ItemListPopup)PopupController.GetCurrentTopPupup();
            top.CanCancel = false;
            top.InternalButtonAry[0].Btn.interactable = false;
            top.OnLeaveAnimComplete += delegate 
            {
                handleOnTutorialEnd();
            };
        }
        else if (actionValue == "Mod")
        {
            ShowDimPanel();
            PartDetailPanel panel = (PartDetailPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartDetail);
            panel.OnEnterAnimComplete += delegate 
            {
                tutPopup.RunButtonTutorial(panel.PartsDetailsBox.GetButton(PartsDetailsBox.MenuBtnIdx.Mod));
            };
        }
        else if (actionValue == "ModSlot01")
        {
            ShowDimPanel();
            PartModPanel panel = (PartModPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.PartMod);
            tutPopup.RunButtonTutorial(panel.ModSlotButtons[0].TargetButton);
        }
        else if (actionValue == "ConfirmMod")
        {
            ShowDimPanel();
            // Disables the confirm panel's first button, and the step completes when the panel's
            // leave animation ends.
            ModPartConfirmPopPanel panel = (ModPartConfirmPopPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.ModPartConfirmPopPanel);
            panel.InternalButtonAry[0].Btn.interactable = false;
            panel.OnLeaveAnimComplete += delegate 
            {
                handleOnTutorialEnd();
            };
        }
        else if (actionValue == "Shop")
        {
            ShowDimPanel();
            UIPanelView M = MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.ShortcutMenu);
            tutPopup.RunButtonTutorial(M.ButtonList[3]);
        }
        else if (actionValue == "Draw")
        {
            ShowDimPanel();
            ShopPanelView panel = (ShopPanelView)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.Shop);
            // Draw and DrawItem01 highlight at once when the panel is already shown, and
            // DrawItem01 also needs its package list ready. Otherwise they wait for the enter
            // animation.
            if (panel.IsPanelShown)
            {
                tutPopup.RunButtonTutorial(panel.ButtonList[0]);
            }
            else
            {
                panel.OnEnterAnimComplete += delegate 
                {
                    tutPopup.RunButtonTutorial(panel.ButtonList[0]);
                };
            }
        }
        else if (actionValue == "DrawItem01")
        {
            ShowDimPanel();
            DrawPanelView panel = (DrawPanelView)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.Draw);
            if (panel.IsDrawPackageReady && panel.IsPanelShown)
            {
                tutPopup.RunButtonTutorial(panel.GetPackageCell(0).WdBtns[0].Btn);
            }
            else
            {
                panel.OnEnterAnimComplete += delegate 
                {
                    tutPopup.RunButtonTutorial(panel.GetPackageCell(0).WdBtns[0].Btn);
                };
            }
        }
        else if (actionValue == "DrawConfirm")
        {
            ShowDimPanel();
            // No button is highlighted here: the step completes when the draw confirm panel's
            // leave animation ends.
            DrawConfirmPopPanel panel = (DrawConfirmPopPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.DrawConfirmPopPanel);
            panel.OnLeaveAnimComplete += delegate
            {
                handleOnTutorialEnd();
            };
        }
    } //DoTutorialButtonAction

    /// <summary>
    /// Shows the localized INTRO_EARLY hint, and needs the popup that StartTutorial creates.
    /// </summary>
    public void ReleaseTooEarly()
    {
        tutPopup.ShowHints(Ralmero.Localization.RalmeroDynamicLocalizer.Get("INTRO_EARLY"));
    }

    /// <summary>
    /// HideDimPanel and ShowDimPanel toggle the popup's dim background only when one is assigned.
    /// Like the action methods, they need tutPopup to have been set by StartTutorial.
    /// </summary>
    public void HideDimPanel()
    {
        if (tutPopup.DimBackground != null)
        {
            tutPopup.DimBackground.gameObject.SetActive(false);
        }
    }

    public void ShowDimPanel()
    {
        if (tutPopup.DimBackground != null)
        {
            tutPopup.DimBackground.gameObject.SetActive(true);
        }
    }
}
