/*
 * A panel that lists acts as scroller buttons and opens a stage menu for the chosen act.
 * SetStartingState runs once: it builds one button per act ID and focuses the initial button, so a
 * button's index is also its position in orderedActIDs. Selecting a button hides the list, adds
 * the stage menu panel and reports the act ID through OnActChoose. The global Back button later
 * destroys that panel and shows the list again. PlayViewEnterAnimation fills buttonAnims.
 * PlayViewLeaveAnimation reuses that list unless SetEmpty was called, so for a filled panel the
 * enter animation must run before the leave animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LorroZa.CustomIters;
using Ralmero;
using Ralmero.Animation;
using Ralmero.Math;
using UnityEngine.UI;

public class ActMenuView : UIPanelView {

	public Action<string> OnActChoose = null;
	public Action<string> OnActFocused = null;

	[SerializeField] UITableCell generalCellPrefeb = null;
	[SerializeField] WDListScroller actListScroller = null;
	[SerializeField] protected RalmeroAnimationController buttonsAnimController = null;

	protected List<RalmeroCustomLinearAnimation> buttonAnims = null;

	bool actScrollInited = false;
	Dictionary<string, object> raceGroupData = null;
	string[] orderedActIDs;
	string lastTitleBoxString = string.Empty;
	ListScrollerCollections.ListScroller_Button lastSelectedButton = null;
	bool isEmpty = true;

	protected StageMenuView stageMenuPanel = null;

	protected void Awake() {
		// The list stays hidden until SetStartingState shows it, so a panel that never receives
		// data shows no buttons.
		actListScroller.gameObject.SetActive(false);
	}

	protected override bool HandleOnGlobalBackButtonClick(bool _isPlayLeaveAnimation, Delegate.VoidDelegate _callback) {
		// A non-null stageMenuPanel means HandleOnActSelect has opened the stage menu. Back then
		// closes it and restores the list, background and title, and returns true so the base
		// handling is skipped.
		if (stageMenuPanel != null) {
			MainUIController.Instance.DestroyPanelView(MainUIController.PanelViewID.StageMenu);
			actListScroller.gameObject.SetActive(true);
			MainUIController.Instance.BackgroundController.SetMainBG(BackgroundSprite, () => { });
			MainUIController.Instance.SetMenuTitle(lastTitleBoxString);
			return true;
		}

		return base.HandleOnGlobalBackButtonClick(_isPlayLeaveAnimation, _callback);
	}


	public void SetStartingState(Dictionary<string, object> _raceGroupData, string[] _orderedActIDs, string _lastActIDSelected) {
		// Repeated calls return here, so handlers are not subscribed twice and buttons are not
		// rebuilt.
		if (actScrollInited) return;

		isEmpty = false;

		actScrollInited = true;
		raceGroupData = _raceGroupData;
		orderedActIDs = _orderedActIDs;

		actListScroller.gameObject.SetActive(true);
		actListScroller.Can = MainUIController.Instance.FrontUICanvas;
		actListScroller.onButtonSelected += HandleOnActSelect;
		actListScroller.onButtonFocused += HandleOnActFocused;

		List<ListScrollerCollections.ListScroller_ButtonData> buttonDatas = new List<ListScrollerCollections.ListScroller_ButtonData>();
		int lastSelectedIndex = -1;

		for (int i = 0; i < _orderedActIDs.Length; i++) {
			// Each ID must be a key of raceGroupData whose value is a dictionary holding a string
			// "NAME"; otherwise the lookup or the cast throws.
			Dictionary<string, object> raceData = (Dictionary<string, object>)raceGroupData[_orderedActIDs[i]];
			ListScrollerCollections.ListScroller_ButtonData buttonData = new ListScrollerCollections.ListScroller_ButtonData((string)raceData["NAME"]);

			if (_orderedActIDs[i] == _lastActIDSelected) {
				lastSelectedIndex = i;
			}

			buttonDatas.Add(buttonData);
		}

		// With four or more acts the second argument to AcceptCreateButtons is true; with three or
		// fewer it is false.
		if (buttonDatas.Count > 3) {
			actListScroller.AcceptCreateButtons(buttonDatas, true, 0);
		} else {
			actListScroller.AcceptCreateButtons(buttonDatas, false, 0);
		}

		// Change sounds are muted only while the starting button is focused, then the previous
		// setting is restored, so opening the list plays no sound.
		bool isPlaySFX = actListScroller.IsPlayBtnChangeSFX;
		actListScroller.IsPlayBtnChangeSFX = false;
		// When _lastActIDSelected matches no ID, focus falls on the last act; for example, with
		// five acts it lands on index 4.
		if (lastSelectedIndex < 0) {
			actListScroller.AcceptFocusButtonImmediately(_orderedActIDs.Length - 1);
		} else {
			actListScroller.AcceptFocusButtonImmediately(lastSelectedIndex);
		}
		actListScroller.IsPlayBtnChangeSFX = isPlaySFX;
	}

	/// <summary>
	/// Returns null when the scroller has no focused button.
	/// </summary>
	public Button GetFocusActButton() {
		ListScrollerCollections.ListScroller_Button focusButton = actListScroller.ButtonContainer.CurrentFocusButton;
		if (focusButton != null) {
			return focusButton.gameObject.GetComponent<Button>();
		}
		return null;
	}

	/// <summary>
	/// Marks the panel as having no act data, so PlayViewLeaveAnimation skips layering the button
	/// animations.
	/// </summary>
	public void SetEmpty() {
		isEmpty = true;
	}

	protected override void Set() {

		// Each button and clone text is recorded in textDict with its current string before
		// base.Set runs. Add throws if a Text is already a key.
		List<ListScrollerCollections.ListScroller_Button> btns = actListScroller.GetButtonsAndClones();
		for (int i = 0; i < btns.Count; i++) {
			for (int j = 0; j < btns[i].Txts.Count; j++) {
				textDict.Add(btns[i].Txts[j], btns[i].Txts[j].text);
			}
		}

		base.Set();
	}

	/// <summary>
	/// Takes the same path as a player's selection, click sound included; idx must be a valid index
	/// into orderedActIDs.
	/// </summary>
	public void ForceActSelect(int idx) {
		HandleOnActSelect(idx);
	}

	private void HandleOnActSelect(int integer) {
		AudioManager.PlaySFX(AudioManager.SFXEnum.GeneralBtnClick);
		// The act's stage menu opens in place of the act list, until Back closes it.
		actListScroller.gameObject.SetActive(false);
		stageMenuPanel = (StageMenuView)MainUIController.Instance.AddPanelView(MainUIController.PanelViewID.StageMenu);
		// OnActChoose is called without a null check, so it must be assigned before any selection
		// happens.
		OnActChoose(orderedActIDs[integer]);
	}

	/// <summary>
	/// Maps the focused button index to its act ID and forwards it only when a listener is set.
	/// </summary>
	private void HandleOnActFocused(int integer) {
		if (OnActFocused != null) {
			OnActFocused(orderedActIDs[integer]);
		}
	}

	public override void DestroyView() {

		base.DestroyView();
		// The stage menu panel is destroyed along with this view.
		MainUIController.Instance.DestroyPanelView(MainUIController.PanelViewID.StageMenu);
	}

	public override void PlayViewEnterAnimation(Action _callback) {

		// buttonAnims keeps the order of GetButtonsAndClones, so index i in one list matches index
		// i in the other.
		List<ListScrollerCollections.ListScroller_Button> buttons = actListScroller.GetButtonsAndClones();

		buttonAnims = new List<RalmeroCustomLinearAnimation>();
		for (int i = 0; i < buttons.Count; i++) {
			buttonAnims.Add(buttons[i].gameObject.GetComponent<RalmeroCustomLinearAnimation>());
		}

		// Layer 0 holds the button closest to the centre, and layer i holds the buttons at offsets
		// +i and -i from it. Because buttonAnims.Count / 2 is integer division, seven buttons give
		// layers 1 to 3.
		buttonsAnimController.LayeredAnimations[0, 0] = buttonAnims[actListScroller.ButtonContainer.CurrentClosestButtonIndex];

		for (int i = 1; i <= Mathf.CeilToInt(buttonAnims.Count / 2); i++) {
			buttonsAnimController.LayeredAnimations[i, 0] = buttonAnims[MathGeneral.IndexLoop(buttonAnims.Count, actListScroller.ButtonContainer.CurrentClosestButtonIndex, i)];
			buttonsAnimController.LayeredAnimations[i, 1] = buttonAnims[MathGeneral.IndexLoop(buttonAnims.Count, actListScroller.ButtonContainer.CurrentClosestButtonIndex, -i)];

		}

		// After the entrance, every button is pinned to state 1 and the scroller's optimizations
		// start again (they were stopped when the panel last left), then the caller's callback runs.
		Action tempCallback = () => {
			for (int i = 0; i < buttons.Count; i++) {
				buttonAnims[i].CurrentStateIndex = 1;
			}
			actListScroller.StartAllOptimizations();
			if (_callback != null) {
				_callback();
			}
		};
		base.PlayViewEnterAnimation(tempCallback);
	}

	public override void PlayViewLeaveAnimation(Action _callback) {

		// Input is disabled and optimizations are stopped before leaving; PlayViewEnterAnimation
		// starts the optimizations again.
		actListScroller.IsInteractable = false;
		actListScroller.StopAllOptimizations();

		if (!isEmpty) {
			// The layers are rebuilt because the closest button may have changed since the
			// entrance. This reuses the buttonAnims list built by PlayViewEnterAnimation.
			buttonsAnimController.LayeredAnimations[0, 0] = buttonAnims[actListScroller.ButtonContainer.CurrentClosestButtonIndex];

			for (int i = 1; i <= Mathf.CeilToInt(buttonAnims.Count / 2); i++) {
				buttonsAnimController.LayeredAnimations[i, 0] = buttonAnims[MathGeneral.IndexLoop(buttonAnims.Count, actListScroller.ButtonContainer.CurrentClosestButtonIndex, i)];
				buttonsAnimController.LayeredAnimations[i, 1] = buttonAnims[MathGeneral.IndexLoop(buttonAnims.Count, actListScroller.ButtonContainer.CurrentClosestButtonIndex, -i)];
			}
		}

		// When a panel change controller is set and a leave animation is wanted, that controller
		// moves from state 1 to state 0 and the callback runs when it finishes; otherwise the
		// callback runs at once.
		if ((panelChangeAnimationController != null) && isWillPlayLeavePanelAnimation) {
			panelChangeAnimationController.AcceptStopAllAnimation();

			panelChangeAnimationController.CurrentStateIndex = 1;
			panelChangeAnimationController.AcceptSetRequestedStateIndex(0, () => {
				if (_callback != null) {
					_callback();
				}
			});
		} else {
			if (_callback != null) {
				_callback();
			}
		}
	}

}
