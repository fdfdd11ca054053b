/*
 * Drives a scrolling list of UI buttons along one axis: it lays buttons out from a template, moves
 * them on drag, fling and focus requests, and snaps the nearest one to the selection point. Each
 * button keeps a logical position in buttonsLogicalPos; every movement edits those values first,
 * and ReportButtonsRealPos then turns them into transforms, scaled toward the highlight area when
 * 3D emulation is on. After each move the Report methods wrap positions, update scale, draw order
 * and visibility, bracketed by onButtonsRequestUpdate(false) and (true). Set must run first, then
 * AcceptCreateButtons, because layout reads the spacing, order and template position that Set
 * records.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using ListScrollerCollections;
using Ralmero.Math;

namespace ListScrollerCollections
{
	public class ListScroller_ButtonContainer : MonoBehaviour {


		public bool IsEmulating3D{ get { return Controller.IsEmulating3D; } }

		/// <summary>
		/// World position of the first template rect, captured in MemorizeTemplate; focusing moves
		/// the chosen button's logical position onto this point.
		/// </summary>
		protected Vector3 buttonToSelect_templatePos;
		public Vector3 ButtonToSelect_templatePos { 
			get{ return this.buttonToSelect_templatePos; } 
		}

		/// <summary>
		/// Scroll-axis coordinate at or above which ReportOutOfBoundaryButton wraps a button to the
		/// bottom end; set by SetBoundary after layout.
		/// </summary>
		protected float buttonContainer_topBoundaryPos_x_or_y;
		public float ButtonContainer_topBoundaryPos_x_or_y {
			get { return this.buttonContainer_topBoundaryPos_x_or_y; }
		}

		protected float buttonContainer_bottomBoundaryPos_x_or_y;
		public float ButtonContainer_bottomBoundaryPos_x_or_y {
			get { return this.buttonContainer_bottomBoundaryPos_x_or_y; }
		}

		protected Vector2 visibilityArea_topBoundaryPos;
		public Vector2 VisibilityArea_topBoundaryPos {
			get { return this.visibilityArea_topBoundaryPos; }
		}

		protected Vector2 visibilityArea_bottomBoundaryPos;
		public Vector2 VisibilityArea_bottomBoundaryPos {
			get { return this.visibilityArea_bottomBoundaryPos; }
		}

		protected Vector2 emulating3DArea_topBoundaryPos;
		public Vector2 Emulating3DArea_topBoundaryPos {
			get { return this.emulating3DArea_topBoundaryPos; }
		}

		protected Vector2 emulating3DArea_bottomBoundaryPos;
		public Vector2 Emulating3DArea_bottomBoundaryPos {
			get { return this.emulating3DArea_bottomBoundaryPos; }
		}

		/// <summary>
		/// Always non-negative: MemorizeTemplate stores the absolute gap between the first two
		/// template rects, and the layout direction lives separately in isNegativeOrder.
		/// </summary>
		protected float distanceBetweenNeighbouringButtons;
		public float DistanceBetweenNeighbouringButtons {
			get { return this.distanceBetweenNeighbouringButtons; }
		}



		/// <summary>
		/// Seconds a focus animation takes per button spacing travelled; FocusButton scales it by
		/// the distance to cover.
		/// </summary>
		[SerializeField]
		protected float perButtonMovingTime = 1f;
		public float PerButtonMovingTime { 
			get{ return perButtonMovingTime; } 
		}

		[SerializeField]
		protected float focusAfterDraggingWaitTime = 1f;
		public float FocusAfterDraggingWaitTime{ 
			get{ return focusAfterDraggingWaitTime; } 
		}

		/// <summary>
		/// Deceleration used by FinishDragging; the fling lasts speed divided by this value, after
		/// both are multiplied by RealTimeUnitNormalizeRatio.
		/// </summary>
		[SerializeField]
		protected float frictionAfterDragging = 1f;
		public float FrictionAfterDragging{ 
			get{ return frictionAfterDragging * RealTimeUnitNormalizeRatio; }
		}

		/// <summary>
		/// The limit getters below multiply by RealTimeUnitNormalizeRatio, so the serialized values
		/// are relative to the camera's orthographic size, or 1000 when there is no camera.
		/// </summary>
		[SerializeField]
		protected float draggingSpeedLimit;
		public float DraggingSpeedLimit { 
			get{ return draggingSpeedLimit * RealTimeUnitNormalizeRatio; } 
		}

		[SerializeField]
		protected float slidingSpeedLimit;
		public float SlidingSpeedLimit { 
			get{ return slidingSpeedLimit * RealTimeUnitNormalizeRatio; } 
		}

		/// <summary>
		/// ShortDragTime and ShortDragMaxFrameNum bound the opening window of a drag in
		/// PlayerDragging; while both hold, the buttons do not move.
		/// </summary>
		[SerializeField]
		protected float shortDragTime;
		public float ShortDragTime {  
			get{ return shortDragTime; } 
		}

		[SerializeField]
		protected float slideMinDistance;
		public float SlideMinDistance {
			get{ return slideMinDistance; }
		}

		[SerializeField]
		protected float dragMinSpeed;
		public float DragMinSpeed {
			get{ return dragMinSpeed; }
		}

		[SerializeField]
		protected int shortDragMaxFrameNum;
		public int ShortDragMaxFrameNum {
			get{return shortDragMaxFrameNum;}
		}

		/// <summary>
		/// Multiplier applied to the fling speed in FinishDragging before it is capped by
		/// SlidingSpeedLimit.
		/// </summary>
		[SerializeField]
		protected float speedModification;
		public float SpeedModification {
			get{ return speedModification; }
		}
		// Allows a user-defined range for the emulated 3D effect

		[SerializeField]
		protected float emulating3DMaxPixelRatio = 1.5f;
		/// <summary>
		/// ReportButtonsRealPos interpolates between the min and max ratios, so max should not be
		/// below min for the effect to grow toward the highlight pivot.
		/// </summary>
		public float Emulating3DMaxPixelRatio {
			get{ return emulating3DMaxPixelRatio; }
		}

		[SerializeField]
		protected float emulating3DMinPixelRatio = 0.5f;
		public float Emulating3DMinPixelRatio {
			get{ return emulating3DMinPixelRatio; }
		}
		//-----------------




		// story the pixels rates to make make movement normalized across differnet screen sizes
		protected float pixelNormalizeRatio = 1f;
		/// <summary>
		/// World units per drag unit, set in SetPixelNormalizeRatio; drag and fling deltas are
		/// multiplied by it before moving buttons.
		/// </summary>
		public float PixelNormalizeRatio { 
			get { return this.pixelNormalizeRatio; }
		}

		protected float realTimeUnitNormalizeRatio = 1f;
		public float RealTimeUnitNormalizeRatio {
			get { return this.realTimeUnitNormalizeRatio; }
		}


		// Indicates order of buttons
		// True means non-infinite looping scrollers start from top and infinite looping scrollers start from the middle going down to the bottom


		protected int topButtonIndex;
		/// <summary>
		/// After CreateButtons this is the button with the greatest coordinate on the scroll axis,
		/// and BottomButtonIndex the smallest; MoveButtons and SetBoundary rely on that.
		/// </summary>
		public int TopButtonIndex {
			get{ return this.topButtonIndex; }
		}


		protected int bottomButtonIndex;
		public int BottomButtonIndex {
			get{ return this.bottomButtonIndex; }
		}

		/// <summary>
		/// Overwritten by MemorizeTemplate: true when the first template rect lies above (or right
		/// of) the second, which makes CreateButtons lay buttons out in the negative direction.
		/// </summary>
		[SerializeField]
		protected bool isNegativeOrder;

		/// <summary>
		/// Set by ReportClonesNeeded when it had to append clone data to fill the visible area.
		/// </summary>
		protected bool isHasCloneButtons = false;
		public bool IsHasCloneButtons { 
			get { return this.isHasCloneButtons; } 
		}

		[SerializeField]
		protected bool isInteractable = true;
		public bool IsInteractable {
			get {
				return isInteractable;
			}
			set {
				isInteractable = value;
			}
		}



		/// <summary>
		/// currentFocusButton is the button resting at the selection point; PlayerDragging clears
		/// it to null, so code reading it must handle null.
		/// </summary>
		protected ListScroller_Button currentHighlightedButton;
		protected ListScroller_Button currentFocusButton;
		public ListScroller_Button CurrentFocusButton {
			get {
				return this.currentFocusButton;
			}
		}

		/// <summary>
		/// IndexOf returns -1 when no button is focused, since the field is null then.
		/// </summary>
		public int CurrentFocusButtonIndex {
			get { return buttons.IndexOf(currentFocusButton); }
		}

		/// <summary>
		/// Set at the start of each focus request; a running FocusButton compares it with its own
		/// target each frame and stops when a newer request has replaced it.
		/// </summary>
		protected ListScroller_Button requestedFocusButton;
		public int RequestedFocusButtonIndex { 
			get { return buttons.IndexOf(requestedFocusButton); }
		}


		protected ListScroller_Button currentClosestButton;
		protected int currentClosestButtonIndex;
		public int CurrentClosestButtonIndex{ 
			get { return currentClosestButtonIndex; }
		}



		/// <summary>
		/// isPlayerScrolling stops a running FocusButton unless isForceFocusButton is set; forced
		/// focus also blocks new focus requests while the requested button differs from the focused
		/// one.
		/// </summary>
		protected bool isPlayerScrolling;
		protected bool isForceFocusButton;



		/// <summary>
		/// isSliding marks an active fling and is cleared by MoveButtons at the list ends or by a
		/// new drag; isTightDragging marks that a drag has passed the short-drag window and is
		/// moving buttons directly.
		/// </summary>
		protected bool isSliding;
		protected bool isTightDragging;


		protected bool isButtonsCreated = false;
		public bool IsButtonsCreated {
			get { return isButtonsCreated; }
		}

		/// <summary>
		/// Parallel to buttons by index: positions before 3D emulation scaling. All movement math
		/// edits these, never the transforms directly.
		/// </summary>
		protected List<Vector3> buttonsLogicalPos;
		public List<Vector3> ButtonsLogicalPos {
			get { return this.buttonsLogicalPos; }
		}




		protected Vector2 lastClickPos;

		/// <summary>
		/// Counts running FinishDragging coroutines; finishDraggingStarts resets it whenever one is
		/// already running, so in practice it holds 0 or 1.
		/// </summary>
		protected int FinishDragging_calledNum = 0;
		protected ListScroller listScroller;
		public ListScroller Controller {
			get { return this.listScroller; }
		}

		protected List<ListScroller_Button> buttons;
		public List<ListScroller_Button> Buttons {
			get { return this.buttons; }
		}


		/// <summary>
		/// Filled by SaveMiddleButtonAsTemplateButton; the getter falls back to the first template
		/// rect's component if that has not run yet.
		/// </summary>
		protected ListScroller_Button templateButton;
		public ListScroller_Button TemplateButton {
			get {
				if (templateButton == null) {
					templateButton = templateButtonRects [0].gameObject.GetComponent<ListScroller_Button> ();
				}
				return this.templateButton;
			}
		}

		[SerializeField]
		protected List<RectTransform> templateButtonRects;

		public List<RectTransform> TemplateButtonRects {
			get { return this.templateButtonRects; }
		}
			

		/// <summary>
		/// Created on the first frame of a drag and set to null when the drag ends;
		/// PlayerEndDragging treats null as no drag in progress.
		/// </summary>
		protected Ralmero.Math.DragAnalyser dragAnalyser;
		protected bool isDragEnded;

//-------------------------------------------------
// PRIVATE METHODS


		protected float RetrieveButtonScaleRelativeToPos(ListScroller_Button _button){

			// The pivot distance ratio from the highlight area picks the scale: zero or negative
			// gives the back scale, otherwise Lerp toward the front scale, clamped at 1. Example:
			// ratio 0.5, back 0.8, front 1.2 gives 1.0.
			Vector2 div = Controller.HighlightArea.RetrievePivotWorldDistanceRatio(_button.transform.position);
			if (Controller.IsVerticalScroll) {
				if (div.y < 0) {
					return _button.AtBackScale;
				} else {
					return Mathf.Lerp (_button.AtBackScale, _button.AtFrontScale, div.y);
				}
			} else {
				if (div.x <= 0) {
					return _button.AtBackScale;
				} else {
					return Mathf.Lerp (_button.AtBackScale, _button.AtFrontScale, div.x); 
				}
			}
		}

		/// <summary>
		/// Linear scan for the button whose position on the scroll axis is nearest the selection
		/// point; on ties the lower index wins because only a strictly smaller distance replaces
		/// the choice.
		/// </summary>
		protected ListScroller_Button RetrieveButtonClosest(){

			ListScroller_Button selectedButton;
			int selectedButtonIndex = 0;
			if (Controller.IsVerticalScroll) {
				float shortestDistance = Mathf.Abs(buttons [0].transform.position.y - ButtonToSelect_templatePos.y);
				selectedButton = buttons [0];

				for (int i = 0; i < buttons.Count; i++) {
					if (Mathf.Abs (buttons [i].transform.position.y - ButtonToSelect_templatePos.y) < shortestDistance) {
						shortestDistance = Mathf.Abs (buttons [i].transform.position.y - ButtonToSelect_templatePos.y);
						selectedButton = buttons [i];
						selectedButtonIndex = i;
					}
				}
			} else {
				float shortestDistance = Mathf.Abs(buttons [0].transform.position.x - ButtonToSelect_templatePos.x);
				selectedButton = buttons [0];

				for (int i = 0; i < buttons.Count; i++) {
					if (Mathf.Abs (buttons [i].transform.position.x - ButtonToSelect_templatePos.x) < shortestDistance) {
						shortestDistance = Mathf.Abs (buttons [i].transform.position.x - ButtonToSelect_templatePos.x);
						selectedButton = buttons [i];
						selectedButtonIndex = i;
					}
				}
			}

			// The first call only records the closest button without raising the event; later
			// calls raise onButtonClosestChanged with the real (non-clone) index whenever the
			// closest button changes.
			currentClosestButtonIndex = selectedButtonIndex;

			if (currentClosestButton == null) {
				currentClosestButton = selectedButton;
			}

			if (selectedButton != this.currentClosestButton) {
				currentClosestButton = selectedButton;
				onButtonClosestChanged.SafeCall (RetrieveRealButtonIndex (currentClosestButton));
			}
			return selectedButton;
		}

		/// <summary>
		/// Among a real button and every clone made from it, returns whichever currently sits
		/// nearest the selection point, so a focus request travels the shortest way; with no clones
		/// it returns the real button.
		/// </summary>
		protected ListScroller_Button RetrieveCloneClosest(ListScroller_Button _realButton){
			ListScroller_Button selectedButton;
			if (Controller.IsVerticalScroll) {
				float shortestDistance = Mathf.Abs(_realButton.transform.position.y - ButtonToSelect_templatePos.y);
				selectedButton = _realButton;

				foreach (var button in buttons) {
					if (button.ClonedFrom == _realButton) {
						if (Mathf.Abs (button.transform.position.y - ButtonToSelect_templatePos.y) < shortestDistance) {
							shortestDistance = Mathf.Abs (button.transform.position.y - ButtonToSelect_templatePos.y);
							selectedButton = button;
						}
					}
				}
			} else {
				float shortestDistance = Mathf.Abs(_realButton.transform.position.x - ButtonToSelect_templatePos.x);
				selectedButton = _realButton;

				foreach (var button in buttons) {
					if (button.ClonedFrom == _realButton) {
						if (Mathf.Abs (button.transform.position.x - ButtonToSelect_templatePos.x) < shortestDistance) {
							shortestDistance = Mathf.Abs (button.transform.position.x - ButtonToSelect_templatePos.x);
							selectedButton = button;
						}
					}
				}
			}
			return selectedButton;
		}



		/// <summary>
		/// Clones report the index of the button they copy, so listeners always receive an index of
		/// a real entry.
		/// </summary>
		public int RetrieveRealButtonIndex(ListScroller_Button _button){
			if (_button.IsClone) {
				return Buttons.IndexOf (_button.ClonedFrom);
			} else {
				return Buttons.IndexOf (_button);
			}
		}



		/// <summary>
		/// Offset of a position from the highlight area's centre; the Vector2 conversion drops z.
		/// </summary>
		protected Vector2 Emulating3DAreaNormalizeVector(Vector3 _vector){
			Vector2 result = _vector;

			result -= (Vector2)Controller.HighlightArea.transform.position;
			return result;
		}
		/// <summary>
		/// With 3D emulation and a highlight area, each transform is placed at its logical offset
		/// from the highlight centre times a ratio, so buttons spread out near the pivot. Example:
		/// max 1.5, min 0.5, pivot ratio y 0.5 gives 1.0. Outside the area the min ratio applies.
		/// Otherwise the logical position is copied as is.
		/// </summary>
		protected void ReportButtonsRealPos(){
			if (IsEmulating3D && Controller.HighlightArea != null) {


				for (int i = 0; i < Buttons.Count; i++) {

					if (VectorCollection.IsInArea (Emulating3DArea_bottomBoundaryPos, Emulating3DArea_topBoundaryPos, Buttons [i].transform.position)) {
						// The ratio uses the y component of the pivot distance ratio.
						float ratio = (emulating3DMaxPixelRatio - Emulating3DMinPixelRatio) * Controller.HighlightArea.RetrievePivotWorldDistanceRatio (Buttons [i].transform.position).y + emulating3DMinPixelRatio;
						Buttons [i].transform.position = (Vector3)Emulating3DAreaNormalizeVector (ButtonsLogicalPos [i]) * ratio + Controller.HighlightArea.transform.position;
					} else {
						Buttons [i].transform.position = (Vector3)Emulating3DAreaNormalizeVector (ButtonsLogicalPos [i]) * Emulating3DMinPixelRatio + (Vector3)Controller.HighlightArea.transform.position;
					}
				}
			} else {
				for (int i = 0; i < Buttons.Count; i++) {
					Buttons [i].transform.position = buttonsLogicalPos [i];
				}
			}
		}

		/// <summary>
		/// Adds the vector to every logical position and refreshes the transforms. For non-looping
		/// lists the move is cut so the top button never passes below the selection point and the
		/// bottom button never above it; any cut ends a fling by clearing isSliding.
		/// </summary>
		protected void MoveButtons(Vector2 vector){


			if (!Controller.IsInfiniteLoopList) {
				if (Controller.IsVerticalScroll) {
					// Already at an end and pushing further: nothing moves. Otherwise the vector
					// is shortened to land exactly on the end. Example: top button at 2, template
					// at 0, vector -3 becomes -2.
					if ((buttons [TopButtonIndex].transform.position.y <= templateButton.transform.position.y && vector.y < 0) ||
					    (buttons [BottomButtonIndex].transform.position.y >= templateButton.transform.position.y && vector.y > 0)) {
						isSliding = false;
						return;
					} else if (buttons [TopButtonIndex].transform.position.y + vector.y <= templateButton.transform.position.y) {
						vector.y = templateButton.transform.position.y - buttons[TopButtonIndex].transform.position.y;
						isSliding = false;
					} else if (buttons [BottomButtonIndex].transform.position.y + vector.y >= templateButton.transform.position.y) {
						vector.y = templateButton.transform.position.y - buttons[BottomButtonIndex].transform.position.y;
						isSliding = false;
					}
				} else {
					if ((buttons [TopButtonIndex].transform.position.x <= templateButton.transform.position.x && vector.x < 0) ||
					    (buttons [BottomButtonIndex].transform.position.x >= templateButton.transform.position.x && vector.x > 0)) {
						isSliding = false;
						return;
					} else if (buttons [TopButtonIndex].transform.position.x + vector.x <= templateButton.transform.position.x) {
						vector.x = templateButton.transform.position.x - buttons[TopButtonIndex].transform.position.x;
						isSliding = false;
					} else if (buttons [BottomButtonIndex].transform.position.x + vector.x >= templateButton.transform.position.x) {
						vector.x = templateButton.transform.position.x - buttons[BottomButtonIndex].transform.position.x;
						isSliding = false;
					}
				}
			}

			// Listeners of onButtonsMove receive the possibly shortened vector.
			for (int i = 0; i < Buttons.Count; i++) {
				ButtonsLogicalPos [i] = new Vector3 (ButtonsLogicalPos [i].x + vector.x, ButtonsLogicalPos [i].y + vector.y, ButtonsLogicalPos[i].z);
			}

			if (onButtonsMove != null) {
				onButtonsMove.Invoke (vector);
			}
			
			ReportButtonsRealPos ();
		}


		/// <summary>
		/// Without a visibility change area this does nothing; otherwise each button gets a ratio
		/// from its current transform coordinate on the scroll axis.
		/// </summary>
		protected void ReportVisibilityChangeButton(){

			if (Controller.VisiblilityChangeArea == null) {
				return;
			}

			for (int i = 0; i < buttons.Count; i++) {
				float visibilityRatio;
				if (Controller.IsVerticalScroll) {
					visibilityRatio = Controller.VisiblilityChangeArea.RetrieveVisibilityRatioByHeight (buttons [i].transform.position.y);
				} else {
					visibilityRatio = Controller.VisiblilityChangeArea.RetrieveVisibilityRatioByWidth (buttons [i].transform.position.x);
				}
				buttons [i].AcceptSetVisibilityRatio (visibilityRatio);
			}
		}
			
		/// <summary>
		/// Wraps logical positions past either boundary to the other end, keeping the overshoot.
		/// Example: bottom -2, top 3; a button at 3.4 moves to -1.6, and one at -2.2 moves to 2.8.
		/// Transforms are refreshed afterwards.
		/// </summary>
		protected void ReportOutOfBoundaryButton(){
			for (int i = 0 ; i < Buttons.Count ; i ++){

				float ButtonsLogicalPos_x_or_y = (Controller.IsVerticalScroll ? ButtonsLogicalPos [i].y : ButtonsLogicalPos [i].x);

				if ( ButtonsLogicalPos_x_or_y >= buttonContainer_topBoundaryPos_x_or_y) {
					float distanceToTopBoundary = ButtonsLogicalPos_x_or_y - ButtonContainer_topBoundaryPos_x_or_y;
					Vector3 newLogicPos = Controller.IsVerticalScroll ? new Vector3(ButtonsLogicalPos[i].x, ButtonContainer_bottomBoundaryPos_x_or_y + distanceToTopBoundary, ButtonsLogicalPos[i].z) : new Vector3(ButtonContainer_bottomBoundaryPos_x_or_y + distanceToTopBoundary, ButtonsLogicalPos[i].y, ButtonsLogicalPos[i].z);
					ButtonsLogicalPos [i] = newLogicPos;
				} else if (ButtonsLogicalPos_x_or_y <= buttonContainer_bottomBoundaryPos_x_or_y) {
					float distanceToBottomBoundary = ButtonsLogicalPos_x_or_y - ButtonContainer_bottomBoundaryPos_x_or_y;
					Vector3 newLogicPos = Controller.IsVerticalScroll ? new Vector3(ButtonsLogicalPos[i].x, ButtonContainer_topBoundaryPos_x_or_y + distanceToBottomBoundary, ButtonsLogicalPos[i].z) : new Vector3(ButtonContainer_topBoundaryPos_x_or_y + distanceToBottomBoundary, ButtonsLogicalPos[i].y, ButtonsLogicalPos[i].z);
					ButtonsLogicalPos [i] = newLogicPos;
				}
			}

			ReportButtonsRealPos ();
		}

		/// <summary>
		/// Works out how many buttons fit across the visibility area, plus one, and if the data is
		/// shorter appends clone entries to the same list object passed in. Example: span 10,
		/// spacing 2 gives 6; with 2 entries, (6 - 1) / 2 = 2 rounds of 2 clones give 6 entries.
		/// </summary>
		public List<ListScroller_ButtonData> ReportClonesNeeded(List<ListScroller_ButtonData> _buttonsData){

			int maxNumOfButtonInVisualArea;
			float buttonToButtonPixelDistance;

			// In 3D mode buttons can be drawn as close as the minimum ratio allows, so the fit
			// uses the shrunken spacing.
			if (IsEmulating3D) {
				buttonToButtonPixelDistance = DistanceBetweenNeighbouringButtons * Emulating3DMinPixelRatio;
			} else {
				buttonToButtonPixelDistance = DistanceBetweenNeighbouringButtons;
			}


			if (Controller.IsVerticalScroll) {
				maxNumOfButtonInVisualArea = Mathf.CeilToInt ((visibilityArea_topBoundaryPos.y - visibilityArea_bottomBoundaryPos.y) / buttonToButtonPixelDistance);
			} else {
				maxNumOfButtonInVisualArea = Mathf.CeilToInt ((visibilityArea_topBoundaryPos.x - visibilityArea_bottomBoundaryPos.x) / buttonToButtonPixelDistance);
			}

			maxNumOfButtonInVisualArea ++;

			if (_buttonsData.Count >= maxNumOfButtonInVisualArea) {
				return _buttonsData;
			}

			isHasCloneButtons = true;

			List<ListScroller_ButtonData> result = _buttonsData;


			int realButtonNum = _buttonsData.Count;

			int multipleTimes = (maxNumOfButtonInVisualArea - 1) / realButtonNum;

			int cloneButtonNum = realButtonNum * multipleTimes;

			for (int i = 0; i < cloneButtonNum; i++) {

				int copiedIndex = MathGeneral.IndexLoop (realButtonNum, 0, i);

				ListScroller_CloneButtonData btnData = new ListScroller_CloneButtonData (_buttonsData [copiedIndex]);
				result.Add (btnData);
			}

			return result;
		}
			

		/// <summary>
		/// Sets each button's requested scale from its position; does nothing without a highlight
		/// area.
		/// </summary>
		protected void ReportButtonsScaleChange(){

			if (Controller.HighlightArea == null) {
				return;
			}
			for (int i = 0; i < buttons.Count; i++) {
				buttons [i].CurrentRequestedScale = RetrieveButtonScaleRelativeToPos (buttons [i]);
			}
		}

		/// <summary>
		/// Orders the transforms as siblings so buttons are stacked by distance from the closest
		/// one; in Unity UI later siblings draw on top. Calling RetrieveButtonClosest here also
		/// raises onButtonClosestChanged when the closest button changes.
		/// </summary>
		protected void ReportButtonsLayers(){
			ListScroller_Button closestButton = RetrieveButtonClosest ();
			int closestButtonIndex = buttons.IndexOf (closestButton);



			int halfButtonsCount = Mathf.FloorToInt (buttons.Count / 2);

			// from center
			for (int i = 0; i < halfButtonsCount; i++) {
				buttons [MathGeneral.IndexLoop (buttons.Count, closestButtonIndex, i)].transform.SetSiblingIndex (halfButtonsCount - i); 
				buttons [MathGeneral.IndexLoop (buttons.Count, closestButtonIndex, -i)].transform.SetSiblingIndex (halfButtonsCount - i); 
			}
			// closest one at the top
			buttons [closestButtonIndex].transform.SetAsLastSibling ();

		}
			

		/// <summary>
		/// Clears the highlight on the previous button before setting the new one; passing null
		/// just clears it.
		/// </summary>
		protected void ChangeCurrentHighlightButton(ListScroller_Button _button){
			if (currentHighlightedButton != null) {
				currentHighlightedButton.Highlight (false);
			}
			currentHighlightedButton = _button;
			if (currentHighlightedButton != null) {
				currentHighlightedButton.Highlight (true);
			}
		}
//-------------------------------------------------
// PROTECTED METHODS

		protected void DestroyButtons(){
			// Destroys every button object and drops the list; the buttons list must be rebuilt by
			// CreateButtons before any other call that walks it.
			foreach (ListScroller_Button btn in buttons) {
				Object.Destroy (btn.gameObject);
			}
			buttons = null;
		}

		/// <summary>
		/// Animates all buttons so the given button lands on the selection point. Positions are
		/// rebuilt each frame from a snapshot plus the eased offset, so wraps and rounding do not
		/// accumulate. Duration is the offset in spacings times PerButtonMovingTime: offset 3,
		/// spacing 1.5, 0.2 s per button gives 0.4 s.
		/// </summary>
		protected IEnumerator FocusButton(ListScroller_Button _button){

			onStartScrolling.SafeCall ();

			requestedFocusButton = _button;
			float[] buttons_originalPos_x_or_y = new float[buttons.Count];
			var buttonIndex = Buttons.IndexOf(_button);
			float focusButton_originalPos_x_or_y ;
			if (Controller.IsVerticalScroll) {
				focusButton_originalPos_x_or_y = ButtonsLogicalPos [buttonIndex].y;
				for (int i = 0; i < buttons.Count; i++) {
					buttons_originalPos_x_or_y [i] = ButtonsLogicalPos [i].y; 
				}
			} else {
				focusButton_originalPos_x_or_y = ButtonsLogicalPos [buttonIndex].x;
				for (int i = 0; i < buttons.Count; i++) {
					buttons_originalPos_x_or_y [i] = ButtonsLogicalPos [i].x; 
				}
			}


			float focusingButton_and_templateButtonToSelect_distance_x_or_y = 
						(Controller.IsVerticalScroll ? buttonToSelect_templatePos.y - ButtonsLogicalPos [buttonIndex].y : buttonToSelect_templatePos.x - ButtonsLogicalPos [buttonIndex].x);

			float newPos_x_or_y = (Controller.IsVerticalScroll ? ButtonsLogicalPos [buttonIndex].y + focusingButton_and_templateButtonToSelect_distance_x_or_y : 
																	ButtonsLogicalPos [buttonIndex].x + focusingButton_and_templateButtonToSelect_distance_x_or_y);
			// A zero offset gives zero time, so the loop is skipped and the positions are snapped
			// at once.
			float movingTime = Mathf.Abs(focusingButton_and_templateButtonToSelect_distance_x_or_y) / distanceBetweenNeighbouringButtons * PerButtonMovingTime;

			float startTime = Time.time;

			float lastDistance_x_or_y_Moved = 0;

			for (float timePassed = 0f; timePassed < movingTime; timePassed += Time.deltaTime) {
				// A newer focus request or a player drag cancels this animation, unless it was
				// started as forced.
				if (requestedFocusButton != _button || isPlayerScrolling) {
					if (!isForceFocusButton) {
						isPlayerScrolling = false;
						yield break;
					}
				}


				// onButtonsMove gets only this frame's increment, found from the eased total minus
				// what was already reported.
				float distance_x_or_y_Moved = MathGeneral.Smooth (focusButton_originalPos_x_or_y, newPos_x_or_y,  (Time.time - startTime) / movingTime) - focusButton_originalPos_x_or_y;

				if (Controller.IsVerticalScroll) {
					if (onButtonsMove != null) {
						onButtonsMove.Invoke (new Vector3 (0, distance_x_or_y_Moved - lastDistance_x_or_y_Moved, 0));
					}
				} else {
					if (onButtonsMove != null) {
						onButtonsMove.Invoke (new Vector3 (distance_x_or_y_Moved - lastDistance_x_or_y_Moved, 0, 0));
					}
				}

				lastDistance_x_or_y_Moved = distance_x_or_y_Moved;


				// The button counts as focused once 75% of the time has passed, so a click near
				// the end of the animation selects rather than refocuses.
				if ((Time.time - startTime) / movingTime > 0.75f) {
						currentFocusButton = _button;
				}

				

			

				for (int j = 0; j < buttons.Count; j++) {
					float floatValue = buttons_originalPos_x_or_y [j];

					if (Controller.IsVerticalScroll) {
						ButtonsLogicalPos [j] = new Vector3 (ButtonsLogicalPos[j].x, floatValue + distance_x_or_y_Moved, ButtonsLogicalPos[j].z);
					} else {
						ButtonsLogicalPos [j] = new Vector3 (floatValue + distance_x_or_y_Moved, ButtonsLogicalPos[j].y, ButtonsLogicalPos[j].z);
					}
				}



				onButtonsRequestUpdate.SafeCall (false);
				ReportButtonsRealPos ();
				ReportOutOfBoundaryButton ();
				ReportButtonsScaleChange ();
				ReportButtonsLayers ();
				ReportVisibilityChangeButton ();
				onButtonsRequestUpdate.SafeCall (true);
				yield return null;
			}

			// Reports the remaining gap before the final snap to the exact target offset.
			if (onButtonsMove != null) {
				onButtonsMove.Invoke (buttonToSelect_templatePos - ButtonsLogicalPos [RequestedFocusButtonIndex]);
			}
				
			for (int j = 0; j < buttons.Count; j++) {
				if (Controller.IsVerticalScroll) {
					ButtonsLogicalPos [j] = new Vector3 (ButtonsLogicalPos [j].x, buttons_originalPos_x_or_y [j] + focusingButton_and_templateButtonToSelect_distance_x_or_y, ButtonsLogicalPos [j].z);
				} else {
					ButtonsLogicalPos [j] = new Vector3 (buttons_originalPos_x_or_y [j] + focusingButton_and_templateButtonToSelect_distance_x_or_y, ButtonsLogicalPos [j].y, ButtonsLogicalPos [j].z);
				}
			}




			onButtonsRequestUpdate.SafeCall (false);
			ReportButtonsRealPos ();
			ReportOutOfBoundaryButton ();
			ReportVisibilityChangeButton ();
			ReportButtonsScaleChange ();
			ReportButtonsLayers ();
			onButtonsRequestUpdate.SafeCall (true);
			isForceFocusButton = false;

			currentFocusButton = _button;



			ChangeCurrentHighlightButton (_button.GetComponent<ListScroller_Button>());

			if (onButtonFocused != null) {
				onButtonFocused(RetrieveRealButtonIndex (_button));
			}
		}

		/// <summary>
		/// Same offset computation as FocusButton, applied in one step with no animation, cancel
		/// checks or per-frame events.
		/// </summary>
		protected void FocusImmediately(ListScroller_Button _button){

			onStartScrolling.SafeCall ();

			requestedFocusButton = _button;
			float[] buttons_originalPos_x_or_y = new float[buttons.Count];
			var buttonIndex = Buttons.IndexOf(_button.GetComponent<ListScroller_Button>());
			if (Controller.IsVerticalScroll) {
				for (int i = 0; i < buttons.Count; i++) {
					buttons_originalPos_x_or_y [i] = ButtonsLogicalPos [i].y; 
				}
			} else {
				for (int i = 0; i < buttons.Count; i++) {
					buttons_originalPos_x_or_y [i] = ButtonsLogicalPos [i].x; 
				}
			}


			float focusingButton_and_templateButtonToSelect_distance_x_or_y = 
				(Controller.IsVerticalScroll ? buttonToSelect_templatePos.y - ButtonsLogicalPos [buttonIndex].y : buttonToSelect_templatePos.x - ButtonsLogicalPos [buttonIndex].x);

			if (Controller.IsVerticalScroll) {
				if (onButtonsMove != null) {
					onButtonsMove.Invoke (buttonToSelect_templatePos - ButtonsLogicalPos [RequestedFocusButtonIndex]);
				}
			} else {
				if (onButtonsMove != null) {
					onButtonsMove.Invoke (buttonToSelect_templatePos - ButtonsLogicalPos [RequestedFocusButtonIndex]);
				}
			}

			for (int j = 0; j < buttons.Count; j++) {
				if (Controller.IsVerticalScroll) {
					ButtonsLogicalPos [j] = new Vector3 (ButtonsLogicalPos [j].x, buttons_originalPos_x_or_y [j] + focusingButton_and_templateButtonToSelect_distance_x_or_y, ButtonsLogicalPos [j].z);
				} else {
					ButtonsLogicalPos [j] = new Vector3 (buttons_originalPos_x_or_y [j] + focusingButton_and_templateButtonToSelect_distance_x_or_y, ButtonsLogicalPos [j].y, ButtonsLogicalPos [j].z);
				}
			}





			ChangeCurrentHighlightButton (null);
			// Stops coroutines running on the first button's component before the refresh.
			buttons [0].StopAllCoroutines ();
			onButtonsRequestUpdate.SafeCall (false);
			ReportButtonsRealPos ();
			ReportOutOfBoundaryButton ();
			ReportButtonsScaleChange ();
			ReportButtonsLayers ();
			ReportVisibilityChangeButton ();
			onButtonsRequestUpdate.SafeCall (true);
			isForceFocusButton = false;

			currentFocusButton = _button;



			ChangeCurrentHighlightButton (_button.GetComponent<ListScroller_Button>());

			if (onButtonFocused != null) {
				onButtonFocused(RetrieveRealButtonIndex (_button));
			}
		}
			

		/// <summary>
		/// Coasts the list after a drag release. The speed along the scroll axis is multiplied by
		/// SpeedModification, capped, and eased to zero over speed divided by friction seconds
		/// (speed 600, friction 300 gives 2 s). It then waits FocusAfterDraggingWaitTime and snaps
		/// the closest button into focus.
		/// </summary>
		protected IEnumerator FinishDragging(Vector2 drag_delta, System.Action _callback = null){

			isSliding = true;


			onButtonsRequestUpdate.SafeCall (false);
			ReportVisibilityChangeButton();
			ReportButtonsScaleChange ();
			onButtonsRequestUpdate.SafeCall (true);

			bool positive_delta_x_or_y = true;
			if (Controller.IsVerticalScroll && drag_delta.y >= 0 || !Controller.IsVerticalScroll && drag_delta.x >= 0) {
				positive_delta_x_or_y = true;
			} else {
				positive_delta_x_or_y = false;
			}

			float absSpeed;

			if (Controller.IsVerticalScroll) {
				absSpeed = Mathf.Abs (drag_delta.y);
			} else {
				absSpeed = Mathf.Abs (drag_delta.x);
			}
			absSpeed = absSpeed * SpeedModification;
			if (absSpeed > SlidingSpeedLimit) {
				absSpeed = SlidingSpeedLimit;
			}
				

			float transitionTime = 1.0f * (absSpeed / FrictionAfterDragging);
			for (float timePassed = 0f; timePassed < transitionTime; timePassed += Time.deltaTime) {


				// The fling ends early when MoveButtons hits a list end or a new drag clears
				// isSliding.
				if (!isSliding) {
					break;
				}

				float speed = MathGeneral.SmoothEnd (absSpeed, 0, timePassed / transitionTime);

				// Speeds of 1 or less are treated as stopped, so the tail of the easing is
				// skipped.
				if (speed <= 1) {
					break;
				}

				if (!positive_delta_x_or_y) {
					speed = -speed;
				}
				if (Controller.IsVerticalScroll) {
					MoveButtons (new Vector2 (0, (speed) * Time.deltaTime));
				} else {
					MoveButtons (new Vector2 ((speed) * Time.deltaTime, 0));
				}

				onButtonsRequestUpdate.SafeCall (false);
				ReportVisibilityChangeButton();
				ReportOutOfBoundaryButton ();

				ReportButtonsScaleChange ();

				ReportButtonsLayers ();

				onButtonsRequestUpdate.SafeCall (true);
				yield return null;

			}
			onButtonsRequestUpdate.SafeCall (false);
			ReportVisibilityChangeButton();
			ReportOutOfBoundaryButton ();

			ReportButtonsScaleChange ();

			ReportButtonsLayers ();

			onButtonsRequestUpdate.SafeCall (true);

			for (float timePassed = 0f; timePassed < FocusAfterDraggingWaitTime; timePassed += Time.deltaTime) {
				yield return null;
			}

			// Only the last remaining FinishDragging starts the snap focus; the callback runs
			// either way.
			FinishDragging_calledNum--;
			if (FinishDragging_calledNum <= 0) {
				isSliding = false;
				FinishDragging_calledNum = 0;
				StartCoroutine (FocusButton (this.RetrieveButtonClosest ()));
			}

			if (_callback != null) {
				_callback ();
			}
		}
			




//-------------------------------------------------
// EVENT DECLARATION

		public Delegate.IntDelegate onButtonSelected;
		/// <summary>
		/// All int events carry real indices, so clones map to the entry they copy.
		/// </summary>
		public Delegate.IntDelegate onButtonClicked;

		public Delegate.IntDelegate onButtonFocused;
		public Delegate.IntDelegate onButtonHighlighted;

		/// <summary>
		/// Raised with false before each batch of per-frame updates and true after it.
		/// </summary>
		public Delegate.BooleanDelegate onButtonsRequestUpdate;

		public Delegate.IntDelegate onButtonClosestChanged;

		public Delegate.VoidDelegate onStartScrolling;


		/// <summary>
		/// Receives the displacement applied to the buttons on each movement step.
		/// </summary>
		public System.Action<Vector3> onButtonsMove;



        public ListScroller_Button GetButton(int _idx)
        {
            // No range check beyond the list indexer's own exception.
            return this.buttons[_idx];
        }
		public void ShowButtons(){
			foreach (ListScroller_Button btn in buttons) {
				btn.gameObject.SetActive (true);
			}

			// CreateButtons places index 0 at the selection point, so it starts out as the focused
			// button.
			currentFocusButton = buttons [0];

			onButtonsRequestUpdate.SafeCall (false);
			ReportVisibilityChangeButton();
			ReportButtonsScaleChange ();
			ReportButtonsLayers ();
			onButtonsRequestUpdate.SafeCall (true);


		}
			

		/// <summary>
		/// Moves by the given delta and runs the same refresh sequence as a fling frame.
		/// </summary>
		protected void PlayerDragged(Vector2 drag_delta){



			MoveButtons (drag_delta);

			onButtonsRequestUpdate.SafeCall (false);
			ReportVisibilityChangeButton ();
			ReportOutOfBoundaryButton ();

			ReportButtonsScaleChange ();

			ReportButtonsLayers ();


			onButtonsRequestUpdate.SafeCall (true);
		}

		/// <summary>
		/// Steps from the focused button, or the closest one when nothing is focused. With positive
		/// order "next" means the lower index. Looping lists wrap the index; non-looping lists do
		/// nothing past either end.
		/// </summary>
		protected void FocusNextButton(bool _isNext){
			int buttonIndexInList = 0;
			ListScroller_Button selectedButton = null;
			if (currentFocusButton == null) {
				selectedButton = RetrieveButtonClosest ();
				buttonIndexInList = buttons.IndexOf (selectedButton);
			} else {
				selectedButton = currentFocusButton.GetComponent<ListScroller_Button> ();
				buttonIndexInList = buttons.IndexOf (selectedButton);
			}


			int nextButtonIndex = 0;
			if (Controller.IsInfiniteLoopList) {
				if (_isNext) {
					nextButtonIndex = MathGeneral.IndexLoop (buttons.Count, buttonIndexInList, isNegativeOrder == false ? -1 : 1);
				} else {
					nextButtonIndex = MathGeneral.IndexLoop (buttons.Count, buttonIndexInList, isNegativeOrder == false ? 1 : -1);
				}
			} else {
				if (_isNext) {
					nextButtonIndex = buttonIndexInList + (isNegativeOrder == false ? -1 : 1);
				} else {
					nextButtonIndex = buttonIndexInList + (isNegativeOrder == false ? 1 : -1);
				}
				if (nextButtonIndex >= buttons.Count || nextButtonIndex < 0) {
					return;
				}
			}


			// A forced focus that has not yet arrived blocks this request.
			if (requestedFocusButton != currentFocusButton && isForceFocusButton) {
				return;
			}
			StartCoroutine(FocusButton(buttons[nextButtonIndex]));
		}

		/// <summary>
		/// A running fling is cancelled before a new one starts; StopAllCoroutines also stops any
		/// FocusButton on this container.
		/// </summary>
		protected void finishDraggingStarts(Vector2 _vector){
			if (FinishDragging_calledNum >= 1) {
				StopAllCoroutines ();
				FinishDragging_calledNum = 0;
			}
			FinishDragging_calledNum++;

			StartCoroutine (FinishDragging (_vector, null));
		}
//------------------------------------------------
// CLICK HANDLE EVENTS

		public void handleButtonClicked(ListScroller_Button _button){

			// With click-position polishing and a touch present, the touch is mapped to world
			// space and compared on the scroll axis with the clicked button and its two list
			// neighbours, and the nearest of the three is taken as clicked. This lets a touch that
			// lands on an overlapped neighbour pick the button under the finger.
			if (!isInteractable) {
				return;
			}
			int clickedButtonIndex;
				
			// polishing
			ListScroller_Button actualClickedButton = _button;
			if (Controller.IsPolishingClickPosition) {
				if (Input.touchCount >= 1) {

					Vector3 finalTouchPos; 
					Camera localCamera = Controller.Cam; 
					Touch t = Input.GetTouch (0); 
					finalTouchPos = localCamera.ScreenToWorldPoint (t.position);
					ListScroller_Button[] targetButtons = new ListScroller_Button[3]; 
					{
					
						var buttonModIndex = Buttons.IndexOf (_button);
					
						targetButtons [0] = Buttons [buttonModIndex];
						targetButtons [1] = Buttons [MathGeneral.IndexLoop (Buttons.Count, buttonModIndex, 1)];
						targetButtons [2] = Buttons [MathGeneral.IndexLoop (Buttons.Count, buttonModIndex, -1)];
					}

					ListScroller_Button targetButton;

					if (Controller.IsVerticalScroll) {
						float shortestDistance = Mathf.Abs (targetButtons [0].transform.position.y - finalTouchPos.y);
						targetButton = targetButtons [0];

					
						foreach (ListScroller_Button btn in targetButtons) {
							if (Mathf.Abs (btn.transform.position.y - finalTouchPos.y) < shortestDistance) {
								shortestDistance = Mathf.Abs (btn.transform.position.y - finalTouchPos.y);
								targetButton = btn;
							}
						}

					} else {
						float shortestDistance = Mathf.Abs (targetButtons [0].transform.position.x - finalTouchPos.x);
						targetButton = targetButtons [0];



						foreach (ListScroller_Button btn in targetButtons) {
							if (Mathf.Abs (btn.transform.position.x - finalTouchPos.x) < shortestDistance) {
								shortestDistance = Mathf.Abs (btn.transform.position.x - finalTouchPos.x);
								targetButton = btn;
							}
						}
					}

					clickedButtonIndex = RetrieveRealButtonIndex(targetButton);
					actualClickedButton = targetButton;

				} else {
					clickedButtonIndex = RetrieveRealButtonIndex(_button);
				}
			} else {
				clickedButtonIndex = RetrieveRealButtonIndex(_button);
			}



			if (onButtonClicked != null) {
				onButtonClicked (clickedButtonIndex);
			}

			isPlayerScrolling = false;

			// Clicking the already focused button selects it; any other button is first brought
			// into focus.
			if (currentFocusButton != null && currentFocusButton == actualClickedButton) {
				
				if (onButtonSelected != null) {
					onButtonSelected (clickedButtonIndex);
				}
			} else {
				
				ChangeCurrentHighlightButton (null);
				StartCoroutine (FocusButton (actualClickedButton.GetComponent<ListScroller_Button> ()));
			}



		}

		public void HandleButtonHighlighted(ListScroller_Button _button){
			


			int selectedButtonIndex = RetrieveRealButtonIndex(_button);

			if (onButtonHighlighted != null) {
				onButtonHighlighted (selectedButtonIndex);
			}
		}


//------------------------------------------------
// ACCEPTANCE METHODS
		public void AcceptCreateButtons(List<ListScroller_ButtonData> _buttonsData, System.Action<int, ListScroller_Button> callback = null){

			// Clones are only added for looping lists with a visibility area, since only those
			// must fill the visible span by repetition.
			if (Controller.IsInfiniteLoopList && Controller.VisiblilityChangeArea != null) {
				
				List<ListScroller_ButtonData>_buttonsDataWithClones = ReportClonesNeeded (_buttonsData);
				CreateButtons (_buttonsDataWithClones, callback);

			} else {
				CreateButtons (_buttonsData, callback);
			}
				
		}

		public void AcceptDestroyButtons(){
			DestroyButtons ();
		}

		/// <summary>
		/// Targets whichever copy of the button, real or clone, is nearest the selection point. An
		/// ignored request leaves the force flag unchanged because the check comes before the
		/// assignment.
		/// </summary>
		public void AcceptFocusButton(int _buttonIndex, bool _isForceFocus = true, bool _isCloneFocusable = true){

			ListScroller_Button btn = RetrieveCloneClosest (buttons [_buttonIndex]);

			if (requestedFocusButton != currentFocusButton && isForceFocusButton) {
				return;
			}
			isForceFocusButton = _isForceFocus;
			this.StartCoroutine (this.FocusButton (btn));
		}
		/// <summary>
		/// A call with only an index binds to this overload rather than the one above, since C#
		/// prefers the candidate that needs no omitted optional arguments; this one leaves
		/// isForceFocusButton as it is.
		/// </summary>
		public void AcceptFocusButton(int _buttonIndex){
			ListScroller_Button btn = RetrieveCloneClosest (buttons [_buttonIndex]);

			if (requestedFocusButton != currentFocusButton && isForceFocusButton) {
				return;
			}
			this.StartCoroutine (this.FocusButton (btn));
		}

		public void AcceptFocusNextButton(bool _isNext, bool _isForceFocus = true){
			// The flag is set before FocusNextButton reads it in its own guard.
			isForceFocusButton = _isForceFocus;
			FocusNextButton (_isNext);
		}

		/// <summary>
		/// Jumps without animation to the copy nearest the selection point.
		/// </summary>
		public void AcceptFocusButtonImmediately(int _buttonIndex){
			ListScroller_Button btn = RetrieveCloneClosest (buttons [_buttonIndex]);
			FocusImmediately (btn);
		}



		public void AcceptCreateNewClones(){

			CreateNewClones ();

		}

		public void AcceptResetItemsPos(){
			ReportButtonsRealPos ();
		}
//-------------------------------------------------
// SUPPORTING METHODS/MECHANISM

		public void PlayerDragging(Vector2 touchesDelta){

			// Per-frame drag input. Until isTightDragging, deltas that run more across the scroll
			// axis than along it are ignored. During the first ShortDragMaxFrameNum frames and
			// ShortDragTime seconds nothing moves, so a quick flick can be told apart from a held
			// drag.
			if (!isInteractable) {
				return;
			}

			if (this.buttons.Count == 1) {
				return;
			}

			if (!isTightDragging) {
				if (Controller.IsVerticalScroll && Mathf.Abs(touchesDelta.y) < Mathf.Abs(touchesDelta.x)
				    || !Controller.IsVerticalScroll && Mathf.Abs(touchesDelta.x) < Mathf.Abs(touchesDelta.y)) {
					return;
				}
			}


			onStartScrolling.SafeCall ();
			isPlayerScrolling = true;

			// The analyser is started from this first delta and later frames are added to it.
			if (dragAnalyser == null) {
				dragAnalyser = new Ralmero.Math.DragAnalyser (touchesDelta, 3);
			} else {
				dragAnalyser.AddFrameDelta (touchesDelta);
			}

			float deltaOnPullingDirection;

			if (Controller.IsVerticalScroll) {
				deltaOnPullingDirection = touchesDelta.y;	
			} else {
				deltaOnPullingDirection = touchesDelta.x;
			}

			if (dragAnalyser.Frame > ShortDragMaxFrameNum ||
				Time.time - dragAnalyser.StartTime > ShortDragTime) {
				isSliding = false;
			} else {
				// Inside the short window a slow average along the axis cancels any fling that was
				// still coasting.
				if (isSliding  && (Controller.IsVerticalScroll && Mathf.Abs (dragAnalyser.RetrieveAverageFrameDelta ().y) <= DragMinSpeed || !Controller.IsVerticalScroll && Mathf.Abs (dragAnalyser.RetrieveAverageFrameDelta ().x) <= DragMinSpeed)) {
					isSliding = false;
				}
				return;
			}


			// Past the window the delta is clamped: with a limit of 50, a delta of -80 becomes
			// -50. Focus is then cleared and the drag becomes tight.
			ChangeCurrentHighlightButton (null);
			if (deltaOnPullingDirection >= 0) {
				if (deltaOnPullingDirection > DraggingSpeedLimit) {
					deltaOnPullingDirection = DraggingSpeedLimit;
				} 
			} else {
				if (deltaOnPullingDirection < -DraggingSpeedLimit) {
					deltaOnPullingDirection = -DraggingSpeedLimit;
				}
			}
			currentFocusButton = null;
			isTightDragging = true;

			if (Controller.IsVerticalScroll) {
				PlayerDragged (new Vector2 (0, deltaOnPullingDirection * PixelNormalizeRatio) );
			} else {
				PlayerDragged (new Vector2 ( deltaOnPullingDirection * PixelNormalizeRatio, 0) );
			}
		
		}

		/// <summary>
		/// Release handling. A tight drag becomes a fling at the analyser's sampled speed. A short
		/// drag either flings if it covered SlideMinDistance, or steps one button in the drag
		/// direction when no fling is coasting.
		/// </summary>
		public void PlayerEndDragging(Vector2 touchesDelta){

			if (!isInteractable) {
				return;
			}

			if (this.buttons.Count == 1) {
				return;
			}

			if (isTightDragging) {

				isPlayerScrolling = false;
				isTightDragging = false;



				if (Controller.IsVerticalScroll) {

					float sampleDeltaOnPullingDirection = dragAnalyser.RetrieveSampleTotalDelta ().y;  
					finishDraggingStarts (new Vector2 (0, sampleDeltaOnPullingDirection / dragAnalyser.RetrieveSampleTime () * PixelNormalizeRatio));
				} else {

					float sampleDeltaOnPullingDirection = dragAnalyser.RetrieveSampleTotalDelta ().x;  

					finishDraggingStarts (new Vector2 (sampleDeltaOnPullingDirection / dragAnalyser.RetrieveSampleTime () * PixelNormalizeRatio, 0));
				}
				dragAnalyser = null;
				return;
			}
				


			// A forced focus in progress makes the release ignored.
			if (isForceFocusButton) {
				return;
			}
				
			if (isSliding && dragAnalyser == null) {
				isSliding = false;
			}


			isPlayerScrolling = false;

			float deltaOnPullingDirection = 0;
			float absSpeed = 0;

			// With no analyser the release never reaches the code below, whatever the delta.
			if (dragAnalyser == null) {
				if (Controller.IsVerticalScroll && (Mathf.Abs (touchesDelta.y) < DragMinSpeed || Mathf.Abs (touchesDelta.y) < Mathf.Abs (touchesDelta.x))
				    || !Controller.IsVerticalScroll && (Mathf.Abs (touchesDelta.x) < DragMinSpeed || Mathf.Abs (touchesDelta.x) < Mathf.Abs (touchesDelta.y))) {
					return;
				}
			}



			if (dragAnalyser == null) {
				return;
			}

			dragAnalyser.AddFrameDelta (touchesDelta);

			deltaOnPullingDirection = dragAnalyser.TotalMagnitude;
			// Average speed over the whole drag, given the sign of the total delta on the scroll
			// axis.
			absSpeed = deltaOnPullingDirection / (Time.time - dragAnalyser.StartTime);
				
			if (Controller.IsVerticalScroll && dragAnalyser.TotalDelta.y >= 0 || !Controller.IsVerticalScroll && dragAnalyser.TotalDelta.x >= 0) {
			} else {
				if (absSpeed > 0) {
					absSpeed = -absSpeed;
				}
			}

			deltaOnPullingDirection = Mathf.Abs (deltaOnPullingDirection);

			dragAnalyser = null;
			ChangeCurrentHighlightButton (null);

			if (deltaOnPullingDirection >= SlideMinDistance && !isForceFocusButton) {

				if (Controller.IsVerticalScroll) {
					finishDraggingStarts (new Vector2(0, absSpeed * PixelNormalizeRatio));
				} else {
					finishDraggingStarts (new Vector2(absSpeed * PixelNormalizeRatio, 0));
				}

			} else {


				// Non-negative speed steps to the "next" button and negative to the previous, both
				// as forced focus so further short swipes wait for it.
				if (!isSliding) {

					if (absSpeed >= 0) {
						if (!isForceFocusButton) {
							isForceFocusButton = true;
							FocusNextButton(true);
							return;
						}
					} else {
						if (!isForceFocusButton) {
							isForceFocusButton = true;
							FocusNextButton(false);
							return;
						}
					}
				} 
				if (!isForceFocusButton) {
					if (Controller.IsVerticalScroll) {
						finishDraggingStarts (new Vector2(0, absSpeed * PixelNormalizeRatio));
					} else {
						finishDraggingStarts (new Vector2(absSpeed * PixelNormalizeRatio, 0));
					}
				}
			}

		}





//:: CREATING BUTTONS :: 

		protected void CreateButtons(List<ListScroller_ButtonData> _buttonsData, System.Action<int, ListScroller_Button> callback = null) {


			// Lays out one button per data entry from the template. Looping lists split at Count /
			// 2: indexes up to it go one way from the selection point and the rest the other way,
			// so the list surrounds it; 5 entries, spacing d, give 0, d, 2d, -2d, -d. Non-looping
			// lists set the top index to Count, so the second loop is empty.
			if (Controller.IsInfiniteLoopList) {	
				bottomButtonIndex = Mathf.FloorToInt (_buttonsData.Count / 2);
				topButtonIndex = MathGeneral.IndexLoop (_buttonsData.Count, bottomButtonIndex, 1);
			} else {
				bottomButtonIndex = _buttonsData.Count - 1;
				topButtonIndex = _buttonsData.Count;
			}

			buttons = new List<ListScroller_Button> ();

			buttonsLogicalPos = new List<Vector3> ();

			float distance_between_buttons = distanceBetweenNeighbouringButtons;
			if (isNegativeOrder) {
				distance_between_buttons = -distance_between_buttons;
			}


			if (!Controller.IsInfiniteLoopList && (_buttonsData.Count <= 2)) {


				for (int i = 0; i <= bottomButtonIndex; i++) {
					buttons.Add (GameObject.Instantiate<ListScroller_Button> (templateButton));
					buttonsLogicalPos.Add (new Vector3 (0, 0, 0));

					buttons [i].transform.SetParent (gameObject.transform, false);
					// A clone entry is linked to the button already built for the entry it copies,
					// so that original must come earlier in the list, as ReportClonesNeeded
					// arranges.
					if (_buttonsData [i] is ListScroller_CloneButtonData) {
						buttons [i].AcceptCreateAsClone (buttons [_buttonsData.IndexOf ( ( (ListScroller_CloneButtonData)_buttonsData [i]).CloneOf) ]);
					} else {
						buttons [i].AcceptCreation (_buttonsData [i]);

						if (callback != null) {
							callback (i, buttons [i]);
						}
					}
					buttonsLogicalPos [i] = buttonToSelect_templatePos;
					if (Controller.IsVerticalScroll) {
						buttonsLogicalPos [i] = new Vector3 (buttonsLogicalPos [i].x, buttonsLogicalPos [i].y + distance_between_buttons * i, buttonsLogicalPos[i].z); 
					} else {
						buttonsLogicalPos [i] = new Vector3 (buttonsLogicalPos [i].x + distance_between_buttons * i, buttonsLogicalPos [i].y, buttonsLogicalPos[i].z); 
					}
				}


			} else {
				// instantiate top n bottom buttons



				for (int i = 0; i <= bottomButtonIndex; i++) {
					buttons.Add (GameObject.Instantiate<ListScroller_Button> (templateButton));
					buttonsLogicalPos.Add (new Vector3 (0, 0, 0));

					buttons [i].transform.SetParent (gameObject.transform, false);
					if (_buttonsData [i] is ListScroller_CloneButtonData) {
						buttons [i].AcceptCreateAsClone (buttons [_buttonsData.IndexOf ( ( (ListScroller_CloneButtonData)_buttonsData [i]).CloneOf) ]);
						if (callback != null) {
							callback (i, buttons [i]);
						}
					} else {
						buttons [i].AcceptCreation (_buttonsData [i]);
						if (callback != null) {
							callback (i, buttons [i]);
						}
					}
					buttonsLogicalPos [i] = buttonToSelect_templatePos;
					if (Controller.IsVerticalScroll) {
						buttonsLogicalPos [i] = new Vector3 (buttonsLogicalPos [i].x, buttonsLogicalPos [i].y + distance_between_buttons * i, buttonsLogicalPos[i].z); 
					} else {
						buttonsLogicalPos [i] = new Vector3 (buttonsLogicalPos [i].x + distance_between_buttons * i, buttonsLogicalPos [i].y, buttonsLogicalPos[i].z); 
					}
				}


				for (int i = topButtonIndex; i < _buttonsData.Count; i++) {
					buttons.Add (GameObject.Instantiate<ListScroller_Button> (templateButton));
					buttonsLogicalPos.Add (new Vector3 (0, 0, 0));


					buttons [i].transform.SetParent (gameObject.transform, false);
					if (_buttonsData [i] is ListScroller_CloneButtonData) {
						buttons [i].AcceptCreateAsClone (buttons [_buttonsData.IndexOf ( ( (ListScroller_CloneButtonData)_buttonsData [i]).CloneOf) ]);
						if (callback != null) {
							callback (i, buttons [i]);
						}
					} else {
						buttons [i].AcceptCreation (_buttonsData [i]);
						if (callback != null) {
							callback (i, buttons [i]);
						}
					}
					buttonsLogicalPos [i] = buttonToSelect_templatePos;
					if (Controller.IsVerticalScroll) {
						buttonsLogicalPos [i] = new Vector3 (buttonsLogicalPos [i].x, buttonsLogicalPos [i].y - distance_between_buttons * (_buttonsData.Count - i), buttonsLogicalPos[i].z); 
					} else {
						buttonsLogicalPos [i] = new Vector3 (buttonsLogicalPos [i].x- distance_between_buttons * (_buttonsData.Count - i), buttonsLogicalPos [i].y, buttonsLogicalPos[i].z); 
					}
				}



			}




		
			// Reassigns top and bottom so that top is the button with the greatest coordinate on
			// the scroll axis, which depends on the sign of the spacing.
			if (Controller.IsInfiniteLoopList) {
				if (isNegativeOrder) {
					bottomButtonIndex = Mathf.FloorToInt (_buttonsData.Count / 2);
					topButtonIndex = MathGeneral.IndexLoop (_buttonsData.Count, bottomButtonIndex, 1);
				} else {
					bottomButtonIndex = MathGeneral.IndexLoop (_buttonsData.Count, bottomButtonIndex, 1);
					topButtonIndex = Mathf.FloorToInt (_buttonsData.Count / 2);
				}


			} else {
				if (isNegativeOrder) {
					bottomButtonIndex = Buttons.Count - 1;
					topButtonIndex = 0;
				} else {
					bottomButtonIndex = 0;
					topButtonIndex = Buttons.Count - 1;
				}
			}



			ReportButtonsRealPos ();





			// Each handler captures its own button, so clicks and highlights report the right one.
			foreach (var btn in this.buttons) {
				var tempBtn = btn;

				btn.onClick += (GameObject _this) => { handleButtonClicked(tempBtn);  };
				btn.onHighlighted += (GameObject _this) => { HandleButtonHighlighted(tempBtn);  };
			}

			// The boundaries are read from the finished logical positions, so this must run after
			// layout and after the index reassignment. An empty list has neither.
			if (buttons.Count == 0) return;
			SetBoundary();
			ShowButtons ();



		}

		/// <summary>
		/// Replaces each clone with a fresh instance of the button it copies, keeps its logical
		/// position and handlers, and destroys the old object; the clone therefore takes on the
		/// source button's current state.
		/// </summary>
		protected void CreateNewClones(){

			for (int i = 0; i < buttons.Count; i++) {
				if (buttons [i].IsClone) {
					ListScroller_Button btn = this.Buttons [i];

					Vector3 pos_logic = ButtonsLogicalPos [i];

					buttons[i] = GameObject.Instantiate<ListScroller_Button>(btn.ClonedFrom);
					buttons[i].transform.SetParent(gameObject.transform, false);
					buttons[i].AcceptCreateAsClone (btn.ClonedFrom);

					ButtonsLogicalPos [i] = pos_logic;
					ReportButtonsRealPos ();

					var tempBtn = buttons[i];
						
					buttons[i].onClick += (GameObject _this) => { handleButtonClicked(tempBtn);  };
					buttons[i].onHighlighted += (GameObject _this) => { HandleButtonHighlighted(tempBtn);  };

					Object.Destroy (btn.gameObject);
				}
			}
			onButtonsRequestUpdate.SafeCall (false);
			ReportVisibilityChangeButton();
			ReportButtonsScaleChange ();
			ReportButtonsLayers ();
			onButtonsRequestUpdate.SafeCall (true);

		}
//:: SUBORDINATE METHODS ON CREATING BUTTONS ::

		protected void MemorizeTemplate(){
			// Records the selection point, the spacing and direction from the first two template
			// rects, and the area bounds, then keeps rect 0 as the template and destroys the
			// others. With two or fewer rects the list is rebuilt from child buttons. At least two
			// rects are needed for the spacing.
			int selectedTemplateButtonRect = 0;

			buttonToSelect_templatePos = templateButtonRects [selectedTemplateButtonRect].gameObject.transform.position;

			if (templateButtonRects.Count <= 2) {
				templateButtonRects = new List<RectTransform> ();

				Component[] templateButtons = gameObject.GetComponentsInChildren<ListScroller_Button>();
				foreach (Component btn in templateButtons) {
					templateButtonRects.Add ( (RectTransform)btn.gameObject.GetComponent<RectTransform>());
				}
			}
			if (Controller.IsVerticalScroll) {
				distanceBetweenNeighbouringButtons = Mathf.Abs (templateButtonRects [selectedTemplateButtonRect].position.y - templateButtonRects [selectedTemplateButtonRect + 1].position.y);
				// True when the first rect sits above or right of the second; CreateButtons then
				// negates the spacing.
				isNegativeOrder = templateButtonRects [selectedTemplateButtonRect].position.y - templateButtonRects [selectedTemplateButtonRect + 1].position.y > 0 ? true : false;
			} else {
				distanceBetweenNeighbouringButtons = Mathf.Abs (templateButtonRects [selectedTemplateButtonRect].position.x - templateButtonRects [selectedTemplateButtonRect + 1].position.x);
				isNegativeOrder = templateButtonRects [selectedTemplateButtonRect].position.x - templateButtonRects [selectedTemplateButtonRect + 1].position.x > 0 ? true : false;
			}



			if (Controller.VisiblilityChangeArea != null) {
				visibilityArea_bottomBoundaryPos = Controller.VisiblilityChangeArea.GetBottomAreaBottomBoundary ();
				visibilityArea_topBoundaryPos = Controller.VisiblilityChangeArea.GetTopAreaTopBoundary ();
			}			
					
			if (Controller.HighlightArea != null) {
				emulating3DArea_bottomBoundaryPos = Controller.HighlightArea.BottomLeftWorldCorner;
				emulating3DArea_topBoundaryPos = Controller.HighlightArea.TopRightWorldCorner;
			}



			//leave template button and destroy rest

			SaveMiddleButtonAsTemplateButton ();


			HideTemplateButtons ();



		}

		/// <summary>
		/// Moves template rect 0 out of the container to its parent and deactivates it, so it is
		/// not counted among the live buttons.
		/// </summary>
		protected void SaveMiddleButtonAsTemplateButton(){
			templateButtonRects[0].transform.SetParent(transform.parent);
			templateButtonRects[0].gameObject.name = "TemplateButton";
			templateButton = templateButtonRects [0].gameObject.GetComponent<ListScroller_Button> ();
			templateButton.gameObject.SetActive (false);
		}

		protected void HideTemplateButtons(){
			// Destroys every template rect after the first; Unity carries out Destroy at the end
			// of the frame, so the rects can still be read later in the same call.
			for (int i = 1; i < templateButtonRects.Count; i++) {
				Object.Destroy (templateButtonRects [i].gameObject);
			}
		
		}




		/// <summary>
		/// Looping lists wrap across exactly one cycle: bottom at the bottom button, top one
		/// spacing past the top button. With 5 buttons and spacing 1 the bounds are -2 and 3, a
		/// span of 5. Non-looping lists push both bounds a whole list length beyond the ends.
		/// </summary>
		protected void SetBoundary(){
			if (Controller.IsInfiniteLoopList) {
				if (Controller.IsVerticalScroll) {
					buttonContainer_bottomBoundaryPos_x_or_y = ButtonsLogicalPos [BottomButtonIndex].y;
					buttonContainer_topBoundaryPos_x_or_y = ButtonsLogicalPos [TopButtonIndex].y + distanceBetweenNeighbouringButtons;
				} else {
					buttonContainer_bottomBoundaryPos_x_or_y = ButtonsLogicalPos [BottomButtonIndex].x;
					buttonContainer_topBoundaryPos_x_or_y = ButtonsLogicalPos [TopButtonIndex].x + distanceBetweenNeighbouringButtons;
				}
			} else {

				if (Controller.IsVerticalScroll) {
					buttonContainer_bottomBoundaryPos_x_or_y = ButtonsLogicalPos[BottomButtonIndex].y - (distanceBetweenNeighbouringButtons * Buttons.Count);
					buttonContainer_topBoundaryPos_x_or_y = ButtonsLogicalPos[TopButtonIndex].y + (distanceBetweenNeighbouringButtons * Buttons.Count);
				} else {
					buttonContainer_bottomBoundaryPos_x_or_y = ButtonsLogicalPos[BottomButtonIndex].x - (distanceBetweenNeighbouringButtons * Buttons.Count);
					buttonContainer_topBoundaryPos_x_or_y = ButtonsLogicalPos[TopButtonIndex].x + (distanceBetweenNeighbouringButtons * Buttons.Count);
				}

			}

		}





		// converting real unit to pixels
		protected void SetPixelNormalizeRatio(){

			// Without a camera this is the world gap between template rects divided by their
			// anchored gap. With a camera it is world units per screen pixel: if one world unit
			// spans 100 pixels the ratio is 0.01.
			int selectedTemplateButtonRect = 0;
				
			if (Controller.Cam == null) {
				if (Controller.IsVerticalScroll) {
					pixelNormalizeRatio = (float)DistanceBetweenNeighbouringButtons / Mathf.Abs (templateButtonRects[selectedTemplateButtonRect].anchoredPosition.y - templateButtonRects[selectedTemplateButtonRect+1].anchoredPosition.y);
				} else {
					pixelNormalizeRatio = (float)DistanceBetweenNeighbouringButtons / Mathf.Abs (templateButtonRects[selectedTemplateButtonRect].anchoredPosition.x - templateButtonRects[selectedTemplateButtonRect+1].anchoredPosition.x);
				}
			} else {
				var zero = Controller.Cam.WorldToScreenPoint (new Vector3 (0, 0, 0));
				Vector3 distance;

				if (Controller.IsVerticalScroll) {
					distance = Controller.Cam.WorldToScreenPoint (new Vector3 (0, 1, 0));
				} else {
					distance = Controller.Cam.WorldToScreenPoint (new Vector3 (1, 0, 0));
				}
				distance.x = distance.x - zero.x;
				distance.y = distance.y - zero.y;
				distance.z = distance.z - zero.z;

				pixelNormalizeRatio = 1f / (float)(distance.magnitude);
			}

		}

//		Normalize real unit to the scale of changing distance per second
// Used for sliding, which need to change speed according to watching distance
		protected void SetRealTimeNormalizeRatio(){

			// The orthographic size is read even if the camera is perspective.
			if (Controller.Cam == null) {
				realTimeUnitNormalizeRatio = 1000f;
			} else {
				realTimeUnitNormalizeRatio = Controller.Cam.orthographicSize;
			}
		}


//:: INITIALIZING ::

		public void Set(ListScroller _listScroller){
			// The controller must be stored first, since every following step reads it;
			// MemorizeTemplate must run before the ratio setters because they use the spacing and
			// template rects it records.
			listScroller = _listScroller;

			MemorizeTemplate ();

			SetPixelNormalizeRatio ();
			SetRealTimeNormalizeRatio ();
		}
	}


}
