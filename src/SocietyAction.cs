/*
 * Wires the society panel's buttons to state-machine events: on enter it fetches the panel, sets
 * its button callback and finishes at once. A click with index n sends eventsToSent[n] through a
 * change-panel submission that hides the society view, so button indices must stay within the
 * array.
 */
using System.Collections.Generic;
using UnityEngine;

using HutongGames.PlayMaker;
using Newtonsoft.Json;
using Ralmero.Localization;

[ActionCategory("GameUI")]
public class SocietyAction : FsmStateAction
{
	[RequiredField]
	public FsmEventTarget eventTarget;
	public FsmEvent[] eventsToSent;

    protected SocietyPanelView societyPanel;

	private void HandleOnClickPanelButton(int value){
		List<MainUIController.PanelViewID> viewToHide = new List<MainUIController.PanelViewID>();
		viewToHide.Add(MainUIController.PanelViewID.Society);
        MainUIController.Instance.CreateChangePanelSubmission(eventsToSent[value].Name, viewToHide, ChangePanelSubmission.ChangeActionFlag.Default, null, null);
	}

    public override void OnEnter()
    {
		societyPanel = (SocietyPanelView)MainUIController.Instance.GetPanelView(MainUIController.PanelViewID.Society);
		societyPanel.OnClickPanelButton = HandleOnClickPanelButton;
		Finish ();
    }

	public override void OnExit()
    {
    }
}
