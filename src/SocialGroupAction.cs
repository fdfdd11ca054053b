/*
 * Base for the social pages: it tracks the selected tab, switches the grouped action when a
 * different tab is picked, and restores the menu bar and gift-point display when the group is
 * entered. It also gives subclasses two shared flows. One previews another player's car in the car
 * room, with a back path that undoes the camera and animation changes. The other starts a test
 * race against another player's data; that race hides the menu pair, which groupFirstPageEntering
 * turns back on.
 */
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using Stores;
using TouchScript.Pointers;

[ActionCategory("GameUI")]
public class SocialGroupAction : WDGroupedAction
{
	/// <summary>
	/// Static, so it is shared by every social page; it is reset to 0 when the menu option is
	/// chosen and when the group is left, so re-entering starts on the first tab.
	/// </summary>
	protected static int currentTab = 0;

	public override void OnClickMenuOption ()
	{
		currentTab = 0;
		changeGroupAction(0, ChangePanelSubmission.ChangeActionFlag.IgnoreTitle);
	}

	protected void handleOnClickTab (int _idx)
	{
		// Clicking the tab already shown does nothing, so the current action is not rebuilt.
		if (_idx != currentTab) {
			currentTab = _idx;

			changeGroupAction (_idx, ChangePanelSubmission.ChangeActionFlag.IgnoreTitle);
		}
	}

	/// <summary>
	/// Firsts the page entering.
	/// </summary>
	protected override void firstPageEntering()
	{
		//base
		base.firstPageEntering();
	}

	/// <summary>
	/// Ats the begin leave.
	/// </summary>
	/// <param name="_executingEvent">Executing event.</param>
	protected override void atBeginLeave(string _executingEvent)
	{
		base.atBeginLeave(_executingEvent);
	}

	protected override void groupFirstPageEntering ()
	{
		// The menu bar a test race hid (HideMenuPair) shows again.
		MainUIController.MenuPair.gameObject.SetActive (true);
        MainUIController.MenuPair.PlayerInfo.ShowGiftPoints (GameDataManager.PlayerDataManager.GetCurrency (StoreDataManager.Currency.giftpoints));
		base.groupFirstPageEntering ();
	}

	protected override void groupLeaving ()
	{
		currentTab = 0;
		CarRoomController.Instance.HideCar();
		base.groupLeaving ();
	}

    /// <summary>
    /// Shows a loader page and builds the target player's car on the car-room model asynchronously.
    /// It then points the camera at it, flips the UI animation state from 0 to 1, and opens the
    /// car-info page comparing it with the player's main car; the loader is removed only after the
    /// car is set up. The back action calls exitCallback, then reverses the camera and animation
    /// state and removes the car-info page.
    /// </summary>
    protected void ShowFirendCarDetial (Dictionary<string, object> targetPlayerInfo, System.Action exitCallback)
    {
        System.Action CarInfoPanelPageBack = () => {
            exitCallback ();
            CarRoomController.Instance.LookAtPoint(CustomizingRoom.CameraPointID.TimeAttack);
            CarRoomController.Instance.CustomModelCarUIInterface.Anims[2].CurrentStateIndex = 1;
            CarRoomController.Instance.CustomModelCarUIInterface.Anims[2].RequestedStateIndex = 0;
            removePage(MainUIController.PageEnum.CarInfo);
        };

        // preview
        RaceCarData targetRaceCarData = GameDataManager.PartsDataManager.GetRaceCarData ((Dictionary<string, object>)targetPlayerInfo["car"]);
        RaceCarData playerCarData = GameDataManager.PlayerDataManager.GetMainRaceCarData();
        addPage(
            MainUIController.PageEnum.Loader,
            null,
            () => {
                CarManager.SetupRaceCar (CarRoomController.Instance.CustomModelCar, targetRaceCarData, (carName) => {
                    CarRoomController.Instance.ShowCar();
					LightingController.SetSelectCar ();
                    CarRoomController.Instance.SelelctAllCarPart();
                    CarRoomController.Instance.LookAtPoint (CustomizingRoom.CameraPointID.FriendCar);
                    CarRoomController.Instance.CustomModelCarUIInterface.Anims[2].CurrentStateIndex = 0;
                    CarRoomController.Instance.CustomModelCarUIInterface.Anims[2].RequestedStateIndex = 1;

                    addPage(
                        MainUIController.PageEnum.CarInfo,
                        () => {
                            CarInfoPanel carInfoPanel = (CarInfoPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.CarInfo);
							carInfoPanel.SetCarData (targetRaceCarData, playerCarData, true);
							// Back is added with += while the race button is assigned, so a second
							// setup replaces the race handler but adds another back handler.
							carInfoPanel.OnClickBackButton += CarInfoPanelPageBack;
							carInfoPanel.OnClickRaceButton = () => {
								startTestRace(targetPlayerInfo);
							};
                        },
						null,
						ChangePanelSubmission.ChangeActionFlag.IgnoreTitle
                    );

                    removePage(MainUIController.PageEnum.Loader);
                });
            },
			ChangePanelSubmission.ChangeActionFlag.IgnoreTitle
        );
    }

    /// <summary>
    /// Resets the model and shadow rotation and hides them, then builds the race list with the
    /// player first and the target second. It writes "car" into the dictionary BasicData returns
    /// and "shadow" into the target's car dictionary, which belongs to the caller's
    /// targetPlayerInfo. The race runs in TEST_TA mode on the current PvP stage.
    /// </summary>
    protected void startTestRace (Dictionary<string, object> targetPlayerInfo)
    {
        CarRoomController.Instance.CustomModelCar.transform.localEulerAngles = Vector3.zero;
        CarRoomController.Instance.CustomModelCarUIInterface.CarShadow.transform.localEulerAngles = Vector3.zero;
        CarRoomController.Instance.CustomModelCarUIInterface.CarShadow.gameObject.SetActive(false);
        CarRoomController.Instance.SetCustomCarVisible (false);

        // start
        Dictionary<string, object> player = GameDataManager.PlayerDataManager.BasicData;
        player["car"] = GameDataManager.PlayerDataManager.GetCar(GameDataManager.PlayerDataManager.MainCarId);

        List<Dictionary<string, object>> targetPlayerList = new List<Dictionary<string, object>>();
        targetPlayerList.Add(player);

        Dictionary<string, object> targetPlayerCar = (Dictionary<string, object>)targetPlayerInfo["car"];
        targetPlayerCar["shadow"] = true;
        targetPlayerList.Add(targetPlayerInfo);

        RaceManager.Instance.SetupData (RaceMode.TEST_TA, targetPlayerList, GameDataManager.PvpDataManager.GetCurrentPvpStageData(), false, 0);
        changeAction("TEST_RACE", null, ChangePanelSubmission.ChangeActionFlag.HideMenuPair);
    }
}
