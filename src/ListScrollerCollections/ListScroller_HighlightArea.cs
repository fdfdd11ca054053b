using UnityEngine;

namespace ListScrollerCollections
{
    /// <summary>
    /// The rect where the focused button sits. Buttons grow towards its pivot: the distance ratio
    /// is 1 at the pivot, 0 at the rect's edge and below 0 outside it, per axis.
    /// </summary>
    public class ListScroller_HighlightArea : MonoBehaviour
    {
        protected Vector3[] WorldCorners
        {
            get
            {
                Vector3[] corners = new Vector3[4];
                ((RectTransform)this.transform).GetWorldCorners(corners);
                return corners;
            }
        }

        public Vector2 BottomLeftWorldCorner
        {
            get { return this.WorldCorners[0]; }
        }

        public Vector2 TopRightWorldCorner
        {
            get { return this.WorldCorners[2]; }
        }

        public Vector2 RetrievePivotWorldDistanceRatio(Vector3 _worldPos)
        {
            Vector2 halfSize = (this.TopRightWorldCorner - this.BottomLeftWorldCorner) / 2f;
            Vector2 distance = (Vector2)(_worldPos - this.transform.position);
            return new Vector2(
                halfSize.x > 0 ? 1f - Mathf.Abs(distance.x) / halfSize.x : 0f,
                halfSize.y > 0 ? 1f - Mathf.Abs(distance.y) / halfSize.y : 0f);
        }
    }
}
