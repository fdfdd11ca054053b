/*
 * Unity's event system calls OnDrag for each pointer movement during a drag and OnEndDrag once
 * when it is released; both pass on the pointer's delta, the movement since the previous event in
 * screen pixels.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A touch area that reports each drag's movement and the drag's end to its listeners.
/// </summary>
public class UIAnalogControl : MonoBehaviour, IDragHandler, IEndDragHandler
{
    private Action<Vector2> onMove;
    private Action<Vector2> onMoveEnd;

    public void AddMoveListener(Action<Vector2> _listener) { this.onMove += _listener; }

    public void RemoveMoveListener(Action<Vector2> _listener) { this.onMove -= _listener; }

    public void AddMoveEndListener(Action<Vector2> _listener) { this.onMoveEnd += _listener; }

    public void RemoveMoveEndListener(Action<Vector2> _listener) { this.onMoveEnd -= _listener; }

    public void OnDrag(PointerEventData _eventData)
    {
        if (this.onMove != null)
        {
            this.onMove(_eventData.delta);
        }
    }

    /// <summary>
    /// The end reports only the last movement's delta, not the drag's total travel.
    /// </summary>
    public void OnEndDrag(PointerEventData _eventData)
    {
        if (this.onMoveEnd != null)
        {
            this.onMoveEnd(_eventData.delta);
        }
    }
}
