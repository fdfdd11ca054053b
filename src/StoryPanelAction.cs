/*
 * Sets up the story map screen: it marks story as the last selected race mode, hides the car,
 * opens the map and act menus and finishes at once, leaving the menus' callbacks to drive the FSM.
 * Map buttons 1 and 2 send RANKS and EVENTS. Choosing an act fills the stage menu, and a stage
 * button stores the stage id and sends STAGE. OnExit destroys the two menus it added.
 */
using System.Collections.Generic;
using UnityEngine;
using Stores;

using HutongGames.PlayMaker;

[ActionCategory("GameUI")]
public class StoryPanelAction : FsmStateAction
{
	[UIHint(UIHint.Variable)] public FsmString lastSelectRace;
	[UIHint(UIHint.Variable)] public FsmString lastSelectStory;
	[UIHint(UIHint.Variable)] public FsmString lastSelectCar;
	[UIHint(UIHint.Variable)] public FsmString stageIDSelected;

	public override void OnEnter ()
	{
		// Setting
		lastSelectRace.Value = "STORY";

		// car
		CarRoomController.Instance.HideCar();

		MapPanelView mapMenu = (MapPanelView)MainUIController.Instance.AddPanelView (MainUIController.PanelViewID.MapMenu);
		mapMenu.HighLightMapPoint (0, true);

		mapMenu.OnClickPanelButton = (int idx) => {
			if(idx == 1){
                Fsm.Event("RANKS");
			}else if(idx == 2){
				Fsm.Event("EVENTS");
			}
		};

		ActMenuView actMenu = (ActMenuView)MainUIController.Instance.AddPanelView (MainUIController.PanelViewID.ActMenu);
		// The chosen act's stages are the stage menu's buttons; a stage button plays that stage.
		actMenu.OnActChoose = (string actID) => {
			lastSelectStory.Value = actID;
			List<object> stageIDs = StageDataManager.GetActStages (actID);
			StageMenuView stageMenu = (StageMenuView)MainUIController.Instance.GetPanelView (MainUIController.PanelViewID.StageMenu);
			stageMenu.SetStages (stageIDs);
			stageMenu.OnClickPanelButton = (int idx) => {
				// idx indexes the stage list captured for the chosen act, so it must fall within
				// that list.
				stageIDSelected.Value = (string)stageIDs [idx];
				Fsm.Event ("STAGE");
			};
		};
		// Passes lastSelectStory, which OnActChoose updates, as the starting selection.
		actMenu.SetStartingState (StageDataManager.Acts, new List<string> (StageDataManager.Acts.Keys).ToArray (), lastSelectStory.Value);
		
		Finish ();
	}

	public override void OnExit ()
	{
		MainUIController.Instance.DestroyPanelView (MainUIController.PanelViewID.MapMenu);
		MainUIController.Instance.DestroyPanelView (MainUIController.PanelViewID.ActMenu);
	}
}
