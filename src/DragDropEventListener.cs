using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Passes the drag, end-of-drag and drop pointer events on this object to its listeners, with
/// the pointer's movement.
/// </summary>
public class DragDropEventListener : MonoBehaviour, IDragHandler, IEndDragHandler, IDropHandler
{
    public System.Action<Vector2> onDrag;
    public System.Action<Vector2> onEndDrag;
    public System.Action<Vector2> onDrop;

    public void OnDrag(PointerEventData eventData)
    {
        if (onDrag != null) onDrag(eventData.delta);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (onEndDrag != null) onEndDrag(eventData.delta);
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (onDrop != null) onDrop(eventData.delta);
    }
}
