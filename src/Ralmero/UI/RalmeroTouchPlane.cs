using UnityEngine;
using UnityEngine.EventSystems;

namespace Ralmero.UI
{
    /// <summary>
    /// A touch area: reports each drag step and the end of a drag with the pointer's movement
    /// (its delta), and taps, which are clicks that do not end a drag.
    /// </summary>
    public class RalmeroTouchPlane : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerClickHandler
    {
        public System.Action<PointerEventData, Vector2> onDrag;

        public System.Action<PointerEventData, Vector2> onEndDrag;

        public System.Action<PointerEventData> onTapped;

        protected bool isDragging;

        protected int dragEndFrame = -1;

        protected void OnDisable()
        {
            // A drag cut off by disabling sends no end, so the next press starts clean.
            this.isDragging = false;
        }

        public void OnDrag(PointerEventData _eventData)
        {
            this.isDragging = true;
            if (this.onDrag != null)
            {
                this.onDrag(_eventData, _eventData.delta);
            }
        }

        public void OnEndDrag(PointerEventData _eventData)
        {
            this.isDragging = false;
            this.dragEndFrame = Time.frameCount;
            if (this.onEndDrag != null)
            {
                this.onEndDrag(_eventData, _eventData.delta);
            }
        }

        public void OnPointerClick(PointerEventData _eventData)
        {
            // Unity sends the release's click before the end of the drag, so a click is a tap only
            // when no drag is under way and none ended in this frame.
            if (_eventData.dragging || this.isDragging || this.dragEndFrame == Time.frameCount)
            {
                return;
            }

            if (this.onTapped != null)
            {
                this.onTapped(_eventData);
            }
        }
    }
}
