/*
 * Wraps a ListScroller_ButtonContainer. The first AcceptCreateButtons call hands the container
 * this scroller's settings, once, and chains its focus, select, scroll-start and move events onto
 * this class's public delegates; after that the Accept methods only forward. Each frame Update
 * reads the first touch. A touch that begins inside this rect is tracked, its moves drive
 * PlayerDragging, and its end or cancel calls PlayerEndDragging. Nothing is dragged before Set has
 * run or while the container has no button list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ListScrollerCollections
{
    /// <summary>
    /// The list picker: holds the settings its ButtonContainer reads, hands it the finger's drags
    /// over this rect, and passes the container's events on to its own callers.
    /// </summary>
    public class ListScroller : MonoBehaviour
    {
        [SerializeField]
        protected ListScroller_ButtonContainer buttonContainer;

        [SerializeField]
        protected Camera cam;

        [SerializeField]
        protected Canvas can;

        [SerializeField]
        protected ListScroller_HighlightArea highlightArea;

        [SerializeField]
        protected ListScroller_VisibilityChangeArea visiblilityChangeArea;

        [SerializeField]
        protected bool isEmulating3D;

        [SerializeField]
        protected bool isVerticalScroll;

        [SerializeField]
        protected bool isInfiniteLoopList;

        [SerializeField]
        protected bool isPolishingClickPosition;

        protected bool isSet;

        protected bool isTouchTracked;

        public Delegate.IntDelegate onButtonFocused;
        public Delegate.IntDelegate onButtonSelected;
        public Delegate.VoidDelegate onStartScrolling;
        public System.Action<Vector3> onButtonsMove;

        public ListScroller_ButtonContainer ButtonContainer { get { return this.buttonContainer; } }
        public Canvas Can { get { return this.can; } set { this.can = value; } }
        /// <summary>
        /// A camera set on this component wins; otherwise the canvas's world camera is used. With
        /// neither set the result is null, and IsOverList then treats screen coordinates as world
        /// coordinates.
        /// </summary>
        public Camera Cam { get { return this.cam != null ? this.cam : (this.can != null ? this.can.worldCamera : null); } }
        public ListScroller_HighlightArea HighlightArea { get { return this.highlightArea; } }
        public ListScroller_VisibilityChangeArea VisiblilityChangeArea { get { return this.visiblilityChangeArea; } }
        public bool IsEmulating3D { get { return this.isEmulating3D; } }
        public bool IsVerticalScroll { get { return this.isVerticalScroll; } }
        public bool IsInfiniteLoopList { get { return this.isInfiniteLoopList; } }
        public bool IsPolishingClickPosition { get { return this.isPolishingClickPosition; } }

        public bool IsInteractable
        {
            get { return this.buttonContainer.IsInteractable; }
            set { this.buttonContainer.IsInteractable = value; }
        }

        public int CurrentFocusRealButtonIndex
        {
            get { return this.buttonContainer.RetrieveRealButtonIndex(this.buttonContainer.CurrentFocusButton); }
        }

        /// <summary>
        /// Hands the settings to the container once, which then takes its template buttons.
        /// </summary>
        protected void Set()
        {
            // Without this guard, each AcceptCreateButtons call would add the handlers again, and
            // every container event would reach the callers several times.
            if (this.isSet)
            {
                return;
            }
            this.isSet = true;
            this.buttonContainer.Set(this);
            // The lambdas read this class's delegates only when an event fires, so callers can
            // assign or replace onButtonFocused and the others after Set has run.
            this.buttonContainer.onButtonFocused += (int _idx) => { this.onButtonFocused.SafeCall(_idx); };
            this.buttonContainer.onButtonSelected += (int _idx) => { this.onButtonSelected.SafeCall(_idx); };
            this.buttonContainer.onStartScrolling += () => { this.onStartScrolling.SafeCall(); };
            this.buttonContainer.onButtonsMove += (Vector3 _delta) =>
            {
                if (this.onButtonsMove != null)
                {
                    this.onButtonsMove(_delta);
                }
            };
        }

        public void AcceptCreateButtons(List<ListScroller_ButtonData> _buttonsData)
        {
            // Set runs first so the container has this scroller's settings before it creates
            // buttons. Later calls go straight to creation.
            this.Set();
            this.buttonContainer.AcceptCreateButtons(_buttonsData);
        }

        public void AcceptFocusButton(int _buttonIndex)
        {
            this.buttonContainer.AcceptFocusButton(_buttonIndex);
        }

        public void AcceptFocusButtonImmediately(int _buttonIndex)
        {
            this.buttonContainer.AcceptFocusButtonImmediately(_buttonIndex);
        }

        public void AcceptFocusNextButton(bool _isNext)
        {
            this.buttonContainer.AcceptFocusNextButton(_isNext);
        }

        public List<ListScroller_Button> GetButtonsAndClones()
        {
            // Gives an empty list instead of null before any buttons exist, so callers can iterate
            // without a check.
            return this.buttonContainer.Buttons ?? new List<ListScroller_Button>();
        }

        protected bool IsOverList(Vector2 _screenPos)
        {
            // With no camera the screen position is used as a world position, which fits a canvas
            // whose world corners are in pixels.
            Vector3 worldPos = this.Cam != null ? this.Cam.ScreenToWorldPoint(_screenPos) : (Vector3)_screenPos;
            Vector3[] corners = new Vector3[4];
            ((RectTransform)this.transform).GetWorldCorners(corners);
            // Corners 0 and 2 are bottom-left and top-right, so this is an inclusive box test
            // between those two points.
            return worldPos.x >= corners[0].x && worldPos.x <= corners[2].x && worldPos.y >= corners[0].y && worldPos.y <= corners[2].y;
        }

        /// <summary>
        /// A finger that went down over the list drags it until it lifts.
        /// </summary>
        protected void Update()
        {
            if (!this.isSet || this.buttonContainer.Buttons == null || Input.touchCount == 0)
            {
                return;
            }
            // Only the first touch is read; other fingers are ignored.
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                // Tracking is decided again on every new touch, so a drag that starts outside the
                // list is ignored for its whole life even if it moves over the list.
                this.isTouchTracked = this.IsOverList(touch.position);
            }
            else if (this.isTouchTracked && touch.phase == TouchPhase.Moved)
            {
                this.buttonContainer.PlayerDragging(touch.deltaPosition);
            }
            else if (this.isTouchTracked && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
            {
                // Ended and Canceled both finish the drag. Tracking is cleared first, so the next
                // touch starts untracked.
                this.isTouchTracked = false;
                this.buttonContainer.PlayerEndDragging(touch.deltaPosition);
            }
        }
    }
}
