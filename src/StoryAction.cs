/*
 * Shows the story dialog before or after a race, depending on storyTiming, and otherwise hands
 * straight on to the group's next action. firstPageEntering decides whether to skip: repeat plays
 * with the skip-dialog option on, a missing dialog id, a lost race for after-race dialogs, and the
 * Default timing all skip. RunStory looks the chosen id up in the stage data and opens the dialog
 * page, which moves on to the first internal group event once the dialog finishes playing.
 */
using System;

using System.Collections.Generic;
using UnityEngine;

using HutongGames.PlayMaker;
using Newtonsoft.Json;
using Stores;

[ActionCategory("GameUI")]
public class StoryAction : RaceGroupAction
{
	public enum StoryTiming{
		Default,
		Before_Race,
		After_Race
	}

	public class RaceResult{
		public RaceResult(){
		}
	}

	[UIHint(UIHint.Variable)]
	public FsmBool winRace;
	public StoryTiming storyTiming = StoryTiming.Default;

	/// <summary>
	/// Keeps the order of the ids, dropping empty ones and ones the stage data has no dialog for;
	/// each entry of the result is one dialog's act list.
	/// </summary>
	protected List<List<object>> RetrieveValidDialogs(List<string> _raceDialogsIDs)
	{
		List<List<object>> listRet = new List<List<object>> ();
		for (int i = 0;i < _raceDialogsIDs.Count;i++) {
			if(string.IsNullOrEmpty( _raceDialogsIDs[i])){
				continue;
			}

			if (GameDataManager.StageDataManager.HasDialog (_raceDialogsIDs [i])) {
				List<object> dialogActList = GameDataManager.StageDataManager.GetDialogActList (_raceDialogsIDs [i]);
				listRet.Add (dialogActList);
			}
		}
		return listRet;
	}

	protected void RunStory ()
	{
		List<string> validDialogIDList = new List<string>();

		if (storyTiming == StoryTiming.Before_Race) {
			validDialogIDList.Add ((string)raceData ["dial_start_id"]);
		} else {
			validDialogIDList.Add ((string)raceData ["dial_end_id"]);
		}

		if (validDialogIDList == null) {
			Fsm.Event ("DONE");
			return;
		}

		List<List<object>> validDialogListList = RetrieveValidDialogs(validDialogIDList);

		// When no id has a dialog, the FSM gets DONE instead of a page being added.
		if (validDialogListList.Count == 0) {
			Fsm.Event ("DONE");
			return;
		}

		this.addPage(
			MainUIController.PageEnum.Dialog, 
			() => {
			DialogPanel dialogPanel = (DialogPanel)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.Dialog);
			// Only the first dialog list is shown.
			dialogPanel.SetDialog (validDialogListList [0]);
		},() => {
			DialogPanel dialogPanel = (DialogPanel)MainUIController.Instance.GetPanelView (MainUIController.PanelViewID.Dialog);
			dialogPanel.PlayDialog (() => {
				changeAction(groupInternalEvents[0], null, ChangePanelSubmission.ChangeActionFlag.Default);
			});
		}, ChangePanelSubmission.ChangeActionFlag.Default);
	}

	protected override void firstPageEntering()
	{
		//base
		base.firstPageEntering();

		// skip story for repeat play
		Dictionary<string,object> settings = GameLocalSaveManager.GetOptionData();
		string skip_dialogs_key = Util.GetName(GameLocalSaveManager.OptionKey.SKIP_DIALOG);
		// Skipping needs both an existing record for this stage and the skip option set, so a
		// first play of a stage does not skip here.
		if (GameDataManager.PlayerDataManager.HasStageRecord(stageIDSelected.Value) && Convert.ToBoolean(settings[skip_dialogs_key])) {
			changeGroupAction (0);
			return;
		}

		MainUIController.Instance.SetMenuTitle(string.Empty,false,true,true);

		// require check
		if (storyTiming == StoryTiming.Before_Race) {
			if (!raceData.ContainsKey ("dial_start_id") || string.IsNullOrEmpty((string)raceData ["dial_start_id"])) {
				changeGroupAction (0);
				return;
			}
			RunStory ();
		}
		
		if (storyTiming == StoryTiming.After_Race) {
            if (!raceData.ContainsKey("dial_end_id") || string.IsNullOrEmpty((string)raceData ["dial_end_id"])) {
                changeGroupAction (0);
				return;
			}

			if (!winRace.Value) {
				changeGroupAction (0);
				return;
			}

			RunStory ();
		}

		if (storyTiming == StoryTiming.Default) {
			changeGroupAction (0);
			return;
		}
	}
}
