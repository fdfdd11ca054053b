/*
 * Maps a position on one axis to a visibility ratio from 0 to 1. The visible span runs from the
 * bottom area's lower corner to the top area's upper corner, and the ratio ramps linearly across
 * each area's own extent. Height reads axis 1 (y) and width reads axis 0 (x).
 */
using UnityEngine;

namespace ListScrollerCollections
{
    /// <summary>
    /// Buttons are fully visible between its two fade areas, fade out across the bottom (left) and
    /// top (right) areas, and are invisible beyond them.
    /// </summary>
    public class ListScroller_VisibilityChangeArea : MonoBehaviour
    {
        [SerializeField]
        protected RectTransform bottomArea;

        [SerializeField]
        protected RectTransform topArea;

        protected static Vector2 Corner(RectTransform _rect, int _index)
        {
            Vector3[] corners = new Vector3[4];
            _rect.GetWorldCorners(corners);
            return corners[_index];
        }

        public Vector2 GetBottomAreaBottomBoundary()
        {
            return Corner(this.bottomArea, 0);
        }

        public Vector2 GetTopAreaTopBoundary()
        {
            return Corner(this.topArea, 2);
        }

        public float RetrieveVisibilityRatioByHeight(float _y)
        {
            return RetrieveVisibilityRatio(_y, 1);
        }

        public float RetrieveVisibilityRatioByWidth(float _x)
        {
            return RetrieveVisibilityRatio(_x, 0);
        }

        protected float RetrieveVisibilityRatio(float _pos, int _axis)
        {
            Vector3[] bottom = new Vector3[4];
            Vector3[] top = new Vector3[4];
            this.bottomArea.GetWorldCorners(bottom);
            this.topArea.GetWorldCorners(top);
            float bottomStart = bottom[0][_axis];
            float bottomEnd = bottom[2][_axis];
            float topStart = top[0][_axis];
            float topEnd = top[2][_axis];
            // Example with a bottom area at 0..10 and a top area at 90..100: positions at or
            // beyond 0 and 100 give 0, 5 gives 0.5, 95 gives 0.5, and 10 through 90 give 1.
            if (_pos <= bottomStart || _pos >= topEnd)
            {
                return 0f;
            }
            // A zero-size bottom area cannot divide by zero here, because any position below
            // bottomEnd is then already at or below bottomStart. The same holds for the top area.
            // If the areas overlap, the bottom ramp is checked first and wins.
            if (_pos < bottomEnd)
            {
                return (_pos - bottomStart) / (bottomEnd - bottomStart);
            }
            if (_pos > topStart)
            {
                return (topEnd - _pos) / (topEnd - topStart);
            }
            return 1f;
        }
    }
}
