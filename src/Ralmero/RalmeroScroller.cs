/*
 * Scrolls a row of items along their local x axis, keeping a logical position per item apart from
 * where each item is drawn. Set runs once, guarded by isSet: it picks the focused item, records
 * the focus point, item spacing and speed, then builds x bounds around the focus point. Every move
 * shifts the logical positions, applies the bound rule (wrap, clamp or elastic), writes the drawn
 * positions, and carries the movers along in world space by the bounded amount. A focus request
 * runs a coroutine that eases the requested item toward the focus point, then snaps the rest by
 * setting CurrentFocusButtonIndex. Only the x of boundary corners 0 and 2 is read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ralmero.Math;

namespace Ralmero
{
    public class RalmeroScroller : MonoBehaviour
    {
        /// <summary>
        /// Loop wraps an item leaving one x bound to the other end; StrictBound keeps the first and
        /// last items inside the bounds; ElasticBound lets them pass by extendedBoundaryItemLength
        /// gaps and draws the overshoot compressed by the curve.
        /// </summary>
        public enum BoundTypeEnum
        {
            Loop,
            StrictBound,
            ElasticBound,
        }

        [SerializeField]
        protected float perItemMovingTime = 1f;
        [SerializeField]
        protected bool isAutoDeploy = true;
        [SerializeField]
        protected bool isWillDeactivateLayoutGroup = true;
        [SerializeField]
        protected bool isBounded;
        [SerializeField]
        protected BoundTypeEnum boundType;
        [SerializeField]
        protected float extendedBoundaryItemLength = 1f;
        [SerializeField]
        protected AnimationCurve elasticityOutsideStrictBoundary;
        [SerializeField]
        protected List<GameObject> items = new List<GameObject>();
        protected float movingDistancePerSecond;
        /// <summary>
        /// Span from first to last item divided by count minus one; items at x 0, 100 and 200 give
        /// (100, 0, 0). Stays at its previous value with one item.
        /// </summary>
        protected Vector3 averageDistanceBetweenItems;
        protected Vector3 avarageWorldDistanceBetweenItems;
        /// <summary>
        /// Local position of the focused item when Set ran; focus moves aim items here and the
        /// bounds are centred on it.
        /// </summary>
        protected Vector3 focusPos;
        /// <summary>
        /// Only indices 0 (minimum) and 2 (maximum) are filled, and only when isBounded is true at
        /// Set.
        /// </summary>
        protected Vector3[] boundaryCorner;
        [HideInInspector]
        [SerializeField]
        protected bool isUsingCustomMovingAnimation;
        [HideInInspector]
        [SerializeField]
        protected AnimationCurve animCurve;
        [SerializeField]
        protected List<GameObject> movers;
        /// <summary>
        /// Same index as items; under ElasticBound the drawn positions can differ from these by the
        /// compressed overshoot.
        /// </summary>
        protected List<Vector3> itemsLogicalPos = new List<Vector3>();
        protected GameObject currentFocusButton;
        protected GameObject requestedFocusButton;
        protected int currentFocusButtonIndex;
        protected int requestedFocusButtonIndex;
        /// <summary>
        /// Makes Set run once; AcceptReset clears it to run Set again.
        /// </summary>
        protected bool isSet;

        #region exposed field
        public bool IsBounded { get { return isBounded; } set { isBounded = value; } }
        public float ExtendedBoundaryItemLength { get { return extendedBoundaryItemLength; } set { extendedBoundaryItemLength = value; } }
        public AnimationCurve ElasticityOutsideStrictBoundary { get { return elasticityOutsideStrictBoundary; } set { elasticityOutsideStrictBoundary = value; } }
        public float MovingDistancePerSecond { get { return movingDistancePerSecond; } }
        public Vector3 AverageDistanceBetweenItems { get { return averageDistanceBetweenItems; } }
        public Vector3 AvarageWorldDistanceBetweenItems { get { return avarageWorldDistanceBetweenItems; } }
        public bool IsUsingCustomMovingAnimation { get { return isUsingCustomMovingAnimation; } set { isUsingCustomMovingAnimation = value; } }
        public AnimationCurve AnimCurve { get { return animCurve; } set { animCurve = value; } }
        public List<GameObject> Movers { get { return movers; } }
        public List<GameObject> Items { get { return items; } }
        public List<Vector3> ItemsLogicalPos { get { return itemsLogicalPos; } }
        /// <summary>
        /// Assigning starts an animated focus with no completion callback.
        /// </summary>
        public int RequestedFocusButtonIndex { get { return requestedFocusButtonIndex; } set { DesignateRequestedFocusButtonIndex(value, null); } }
        /// <summary>
        /// Assigning jumps at once: both indices take the value and the item is moved so its drawn
        /// position lands on focusPos.
        /// </summary>
        public int CurrentFocusButtonIndex
        {
            get
            {
                return currentFocusButtonIndex;
            }
            set
            {
                Set();
                currentFocusButtonIndex = value;
                requestedFocusButtonIndex = currentFocusButtonIndex;
                currentFocusButton = items[currentFocusButtonIndex];
                FocusItemImmediately();
            }
        }
        public Delegate.VoidDelegate onSet;
        public Delegate.VoidDelegate onItemFocused;
        public System.Action<Vector3> onItemMove;
        #endregion

        public void SetRequestedFocusButtonIndex(int _value, System.Action _callback)
        {
            DesignateRequestedFocusButtonIndex(_value, _callback);
        }
        public int GetClosestItemIdx()
        {
            return RetrieveClosestItemIdx();
        }

        /// <summary>
        /// Unbounded, Loop and StrictBound copy logical positions straight to the items;
        /// ElasticBound shifts every item by one shared offset.
        /// </summary>
        protected Vector3 ReportItemsVisualPos()
        {
            Vector3 returnVal = Vector3.zero;
            if (!isBounded)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    Items[i].transform.localPosition = ItemsLogicalPos[i];
                }
                return returnVal;
            }

            if (boundType == BoundTypeEnum.ElasticBound)
            {
                var delta = extendedBoundaryItemLength * AverageDistanceBetweenItems;
                var returnValTemp = Vector3.zero;
                var outsideDelta = Vector3.zero;
                // Only one end is checked: the first item left of the minimum, otherwise the last
                // item right of the maximum. outsideDelta is the push needed to bring it back in.
                if (itemsLogicalPos[0].x < boundaryCorner[0].x)
                {
                    outsideDelta.x = boundaryCorner[0].x - itemsLogicalPos[0].x;
                }
                else if (itemsLogicalPos[items.Count - 1].x > boundaryCorner[2].x)
                {
                    outsideDelta.x = boundaryCorner[2].x - itemsLogicalPos[items.Count - 1].x;
                }
                
                // Gap 100 and extended length 1 give delta.x 100; a first item 40 past the minimum
                // gives outsideDelta.x 40, the curve is read at 0.4, and a curve value of 0.2
                // gives 20, so newInsidePos is 20 and the item is drawn only 20 past the bound.
                returnValTemp.x = elasticityOutsideStrictBoundary.Evaluate(Mathf.Abs(outsideDelta.x) / delta.x) * delta.x;
                // The curve was fed an absolute overshoot, so the sign of the push is restored
                // here.
                if (outsideDelta.x >= 0)
                {
                    returnValTemp.x = Mathf.Abs(returnValTemp.x);
                }
                else
                {
                    returnValTemp.x = -Mathf.Abs(returnValTemp.x);
                }

                var newInsidePos = outsideDelta - returnValTemp;
                
                for (int i = 0; i < Items.Count; i++)
                {
                    Items[i].transform.localPosition = ItemsLogicalPos[i] + newInsidePos;
                }

                returnVal = -newInsidePos;
                return Vector3.zero;
            }
            else
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    Items[i].transform.localPosition = ItemsLogicalPos[i];
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Corrects logical positions by the bound rule and returns the shift applied, zero for
        /// Loop or when unbounded; Move adds it to the movers' motion so they stop with the items.
        /// </summary>
        protected Vector3 ReportItemsOutOfBoundary()
        {
            Vector3 returnVal = Vector3.zero;
            if (!isBounded)
            {
                return returnVal;
            }

            if (boundType == BoundTypeEnum.Loop)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    var thisItem = itemsLogicalPos[i];
                    if (thisItem.x > boundaryCorner[2].x)
                    {
                        // An item past the maximum re-enters past the minimum by the same excess:
                        // with bounds -150 and 150, an item at 170 goes to -130.
                        itemsLogicalPos[i] = VectorCollection.CreateVector(itemsLogicalPos[i], boundaryCorner[0].x + (thisItem.x - boundaryCorner[2].x), -1, -1);
                    }
                    else if (thisItem.x < boundaryCorner[0].x)
                    {
                        itemsLogicalPos[i] = VectorCollection.CreateVector(itemsLogicalPos[i], boundaryCorner[2].x - (boundaryCorner[0].x - thisItem.x), -1, -1);
                    }
                }
            }
            else if (boundType == BoundTypeEnum.StrictBound)
            {
                var delta = Vector3.zero;
                // Shifts all items so the offending end item sits exactly on its bound; a first
                // item 30 past the minimum gives delta.x 30.
                if (itemsLogicalPos[0].x < boundaryCorner[0].x)
                {
                    delta.x = boundaryCorner[0].x - itemsLogicalPos[0].x;
                }
                else if (itemsLogicalPos[items.Count - 1].x > boundaryCorner[2].x)
                {
                    delta.x = boundaryCorner[2].x - itemsLogicalPos[items.Count - 1].x;
                }
                for (int i = 0; i < Items.Count; i++)
                {
                    itemsLogicalPos[i] += delta;
                }
                returnVal = delta;
                return returnVal;
            }
            else if (boundType == BoundTypeEnum.ElasticBound)
            {
                var delta = Vector3.zero;
                // Same clamp as StrictBound but with bounds widened by extendedBoundaryItemLength
                // gaps; overshoot inside that band stays in the logical positions and is only
                // compressed when drawn.
                if (itemsLogicalPos[0].x < boundaryCorner[0].x - (AverageDistanceBetweenItems * ExtendedBoundaryItemLength).x)
                {
                    delta.x = boundaryCorner[0].x - (AverageDistanceBetweenItems * ExtendedBoundaryItemLength).x - itemsLogicalPos[0].x;
                }
                else if (itemsLogicalPos[items.Count - 1].x > boundaryCorner[2].x + (AverageDistanceBetweenItems * ExtendedBoundaryItemLength).x)
                {
                    delta.x = boundaryCorner[2].x + (AverageDistanceBetweenItems * ExtendedBoundaryItemLength).x - itemsLogicalPos[items.Count - 1].x;
                }
                for (int i = 0; i < Items.Count; i++)
                {
                    itemsLogicalPos[i] += delta;
                }
                returnVal = delta;
                return returnVal;
            }
            
            return returnVal;
        }

        /// <summary>
        /// Linear scan over logical positions; on equal distances the lower index wins. Needs at
        /// least one item.
        /// </summary>
        protected int RetrieveClosestItemIdx()
        {
            float distance = Vector3.Distance(focusPos, ItemsLogicalPos[0]);
            int closestIdx = 0;
            for (int i = 1; i < Items.Count; i++)
            {
                var quese = Vector3.Distance(focusPos, ItemsLogicalPos[i]);
                if (quese < distance)
                {
                    distance = quese;
                    closestIdx = i;
                }
            }
            return closestIdx;
        }

        /// <summary>
        /// Set runs first so focusPos and the speed exist before a coroutine reads them.
        /// </summary>
        protected void DesignateRequestedFocusButtonIndex(int _index, System.Action _callback)
        {
            Set();
            requestedFocusButtonIndex = _index;
            requestedFocusButton = items[requestedFocusButtonIndex];
            // A coroutine cannot start on an inactive object, so then the index is stored but no
            // movement or callback happens. A focus still running is stopped, so the new one takes
            // over from where the items are.
            if (gameObject.activeInHierarchy)
            {
                StopAllCoroutines();
                StartCoroutine(FocusItem(_callback));
            }
        }
        /// <summary>
        /// Order: shift logical positions, correct for bounds, draw, then move movers by velocity
        /// plus the correction turned into world space; onItemMove gets that local total.
        /// </summary>
        protected void Move(Vector3 _velocity)
        {
            var distDelta = Vector3.zero;
            for (int i = 0; i < Items.Count; i++)
            {
                itemsLogicalPos[i] += _velocity;
            }
            distDelta = ReportItemsOutOfBoundary();

            ReportItemsVisualPos();

            var globalVelocity = _velocity + distDelta;
            var worldVelocity = transform.TransformVector(globalVelocity);
            for (int i = 0; i < movers.Count; i++)
            {
                movers[i].transform.position += worldVelocity;
            }
            if (onItemMove != null)
            {
                onItemMove(globalVelocity);
            }
        }
        /// <summary>
        /// Like Move but leaves the movers alone, and onItemMove gets the raw velocity without the
        /// bound correction.
        /// </summary>
        protected void MoveItems(Vector3 _velocity)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                itemsLogicalPos[i] += _velocity;
            }
            ReportItemsOutOfBoundary();
            ReportItemsVisualPos();
            if (onItemMove != null)
            {
                onItemMove(_velocity);
            }
        }
        /// <summary>
        /// World-space delta, applied with no bounds and no callback.
        /// </summary>
        protected void MoveMovers(Vector3 _velocity)
        {
            foreach (var item in movers)
            {
                item.transform.position += _velocity;
            }
        }
        /// <summary>
        /// Distance is fixed at start from the requested item's drawn position to focusPos; each
        /// frame the eased cumulative offset is found and only its increase is passed to Move, so
        /// the steps add up to the curve's value.
        /// </summary>
        protected IEnumerator FocusItem(System.Action _callback = null)
        {
            var distance = focusPos - requestedFocusButton.transform.localPosition;
            // E.g. a 300-unit distance at 100 units per second (1 s per item) gives 3 s; a zero
            // speed divides by zero.
            float runTime = distance.magnitude / movingDistancePerSecond;

            var originalItemsPos = new List<Vector3>();
            var originalMoversPos = new List<Vector3>();
            for (int i = 0; i < Items.Count; i++)
            {
                originalItemsPos.Add(Items[i].transform.localPosition);
            }
            for (int i = 0; i < movers.Count; i++)
            {
                originalMoversPos.Add(movers[i].transform.position);
            }
            var lastMovedDelta = Vector3.zero;
            float timePassed = 0;
            while (timePassed < runTime)
            {
                // The ratio stays below 1 because the loop stops once time reaches runTime; the
                // last part of the distance is closed by the snap after the loop.
                float completionRatio = timePassed / runTime;

                var movedDelta = Vector3.zero;
                if (isUsingCustomMovingAnimation)
                {
                    movedDelta = Vector3.Lerp(Vector3.zero, distance, AnimCurve.Evaluate(completionRatio));
                }
                else
                {
                    movedDelta = Vector3.Lerp(Vector3.zero, distance, completionRatio);
                }

                var currentDelta = movedDelta - lastMovedDelta;
                lastMovedDelta = movedDelta;
                Move(currentDelta);

                yield return null;
                // Time is added after the yield, so the first step has ratio 0 and moves nothing.
                timePassed += Time.deltaTime;
            }
            // The setter snaps whatever frame timing or bounds left over, by measuring again from
            // the item's drawn position to focusPos.
            CurrentFocusButtonIndex = RequestedFocusButtonIndex;

            Delegate.SafeCall(onItemFocused);
            if (_callback != null)
            {
                _callback();
            }
        }
        protected void FocusItemImmediately()
        {
            var distance = focusPos - currentFocusButton.transform.localPosition;
            Move(distance);
        }
        /// <summary>
        /// Makes the first item the focused one for Memorize.
        /// </summary>
        protected void AutoDeploy()
        {
            currentFocusButtonIndex = 0;
            requestedFocusButtonIndex = 0;
            currentFocusButton = items[currentFocusButtonIndex];
        }
        /// <summary>
        /// Reads currentFocusButton, so AutoDeploy or AcceptDeploy must have set it before this
        /// runs.
        /// </summary>
        protected void Memorize()
        {
            focusPos = currentFocusButton.transform.localPosition;
            if (items.Count > 1)
            {
                // First item at x 0 and last at x 400 with 5 items give a gap of 100.
                averageDistanceBetweenItems = (items[items.Count - 1].transform.localPosition - items[0].transform.localPosition) / (items.Count - 1);
                avarageWorldDistanceBetweenItems = transform.TransformVector(averageDistanceBetweenItems);
                // Speed is one gap of the first two items per item's moving time.
                movingDistancePerSecond = (items[1].transform.localPosition - items[0].transform.localPosition).magnitude / perItemMovingTime;
            }

            // Cleared first, so a second Set after AcceptReset takes the positions anew.
            ItemsLogicalPos.Clear();
            for (int i = 0; i < items.Count; i++)
            {
                ItemsLogicalPos.Add(Items[i].transform.localPosition);
            }
        }

        /// <summary>
        /// Bounds are centred on focusPos. Loop uses half of count times gap on each side: 4 items
        /// with gap 100 give ±200, one full cycle of 400. The other types use count minus one gaps,
        /// so either end item can reach the focus point. Abs keeps the range positive for rows laid
        /// out right to left.
        /// </summary>
        protected void GenerateBoundary()
        {
            if (!isBounded)
            {
                return;
            }

            var totalOffSet = (float)Items.Count * averageDistanceBetweenItems;
            var renderRange = Vector3.zero;
            if (boundType == BoundTypeEnum.Loop)
            {
                renderRange = totalOffSet / 2.0f;
            }
            else
            {
                renderRange = totalOffSet - averageDistanceBetweenItems;
            }
            renderRange = VectorCollection.Abs(renderRange);

            boundaryCorner = new Vector3[4];
            boundaryCorner[0] = focusPos - renderRange;
            boundaryCorner[2] = focusPos + renderRange;
        }

        /// <summary>
        /// AutoDeploy must come before Memorize, which reads the focused item, and Memorize before
        /// GenerateBoundary, which uses focusPos and the gap.
        /// </summary>
        protected void Set()
        {
            if (isSet) return;
            isSet = true;

            if (isAutoDeploy)
            {
                AutoDeploy();
            }
            Memorize();
            GenerateBoundary();

            Delegate.SafeCall(onSet);
        }

        /// <summary>
        /// Set does not run here; if something already ran it, the bound correction is applied once
        /// to the logical positions without redrawing.
        /// </summary>
        protected void Start()
        {
            if (isSet)
            {
                ReportItemsOutOfBoundary();
            }
        }

        /// <summary>
        /// Only grows the list, cloning item 0 under this transform one gap past the current end: 3
        /// items with gap 100 and a count of 5 place clones at 300 and 400. New items have no
        /// logical position until Memorize runs again, for example through AcceptReset.
        /// </summary>
        public void SetItemsCount(int _count)
        {
            var worldDistance = Vector3.zero;
            if (items.Count > 1)
            {
                worldDistance = (items[items.Count - 1].transform.localPosition - items[0].transform.localPosition) / (items.Count - 1);
            }

            int spawnCount = _count - items.Count;
            if (spawnCount > 0)
            {
                for (int i = 0; i < spawnCount; i++)
                {
                    var theItem = GameObject.Instantiate(Items[0]);
                    theItem.transform.SetParent(transform, false);
                    theItem.transform.localPosition = items[0].transform.localPosition + worldDistance * items.Count;
                    items.Add(theItem);
                }
            }
        }

        /// <summary>
        /// The given list replaces the items list, then Set runs; if Set already ran, only the
        /// indices and focused item change.
        /// </summary>
        public void AcceptDeploy(List<GameObject> _items, int _currentFocusButtonIndex)
        {
            items = _items;
            currentFocusButtonIndex = _currentFocusButtonIndex;
            requestedFocusButtonIndex = currentFocusButtonIndex;
            currentFocusButton = items[_currentFocusButtonIndex];
            Set();
        }
        /// <summary>
        /// Converts a world delta into this transform's local space before a bounded move.
        /// </summary>
        public void AcceptMoveInLocalSpace(Vector3 _delta)
        {
            Move(transform.InverseTransformVector(_delta));
        }
        public void AcceptMoveItems(Vector3 _delta)
        {
            MoveItems(_delta);
        }
        /// <summary>
        /// Items take the delta in local space, while movers take the original world delta.
        /// </summary>
        public void AcceptMoveItemsInLocalSpace(Vector3 _delta, bool isAlsoMoveMovers = false)
        {
            MoveItems(transform.InverseTransformVector(_delta));
            if (isAlsoMoveMovers)
            {
                MoveMovers(_delta);
            }
        }
        public void AcceptMoveMovers(Vector3 _delta)
        {
            MoveMovers(_delta);
        }
        /// <summary>
        /// Runs the whole Set again, re-reading positions and firing onSet.
        /// </summary>
        public void AcceptReset()
        {
            isSet = false;
            Set();
        }
        public void AcceptSet()
        {
            Set();
        }
        public void AcceptResetItemsVisualPos()
        {
            ReportItemsVisualPos();
        }
    }
}
