/*
 * Recycles a fixed pool of child transforms under a scrolling NGUI panel so that a logical list of
 * item indices far larger than the pool can be shown. Start collects the children and lays them
 * out on a grid of rowCount by colCount cells with ResetChildPositions. It then runs WrapContent
 * once and hooks the panel's clip-move event so WrapContent runs whenever the view scrolls.
 * WrapContent moves any child that drifts more than half the pool's span from the panel center to
 * the opposite end, and reports the child's new index through onInitializeItem. Children not
 * needed for the current item count are parked in a queue under a hidden holder, and
 * AppendChildren pulls them back. GetItemPosition and GetRealIndex convert between an item index
 * and a local position, and both depend on mOffsetX and mOffsetY, which ResetChildPositions sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Interaction/Wrap Grid")]
public class UIWrapGrid : MonoBehaviour
{
    /// <summary>
    /// Called for each child that gets content; wrapIndex is the child's place in the active pool
    /// list and realIndex is the logical item index it now shows.
    /// </summary>
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);
    /// <summary>
    /// Raised only on the first OnFirstTime pass, because mItemInited is never cleared.
    /// </summary>
    public  delegate void OnInitializeItemFinished();

    /// <summary>
    /// Bounds of the logical index range; layout and fit checks count items from 0 to maxIndex,
    /// while minIndex only limits wrapping in WrapContent.
    /// </summary>
    public int minIndex = 0;
    public int maxIndex = 0;
    public OnInitializeItem onInitializeItem;
    public OnInitializeItemFinished onInitializeItemFinished;

    /// <summary>
    /// Cell size in local units, also used as the step when converting positions back into indices.
    /// </summary>
    public int itemWidth = 100;
    public int itemHeight = 100;
    /// <summary>
    /// rowCount times colCount is the number of cells treated as visible; a list with more items
    /// than that is considered scrollable.
    /// </summary>
    public int rowCount = 1;
    public int colCount = 1;

    private Transform mTrans;
    private Transform mInactiveTrans;
    private UIPanel mPanel;
    private UIScrollView mScroll;
    private bool mHorizontal = false;
    /// <summary>
    /// While true, WrapContent also fills children it does not move and OnFirstTime does its work;
    /// UpdateContent sets it again to force a full refresh.
    /// </summary>
    private bool mFirstTime = true;
    private bool mItemInited = false;

    /// <summary>
    /// Active pool children in slot order; mInactiveChildren holds the parked ones, and the two
    /// together make up the whole pool.
    /// </summary>
    private List<Transform> mChildren = new List<Transform>();
    private Queue<Transform> mInactiveChildren = new Queue<Transform>();
    /// <summary>
    /// Offsets that center the grid across the scroll axis; they must be set before GetItemPosition
    /// and GetRealIndex give results that match each other.
    /// </summary>
    private float mOffsetX = 0;
    private float mOffsetY = 0;

    // Use this for initialization
    protected virtual void Start()
    {
        SortBasedOnScrollMovement();
        WrapContent();
        if (mScroll != null)
        {
            // Plain assignment replaces any handler already set on the panel's onClipMove.
            mScroll.GetComponent<UIPanel>().onClipMove = OnMove;
        }
        // Covers the case where WrapContent returned before reaching OnFirstTime, such as when no
        // scroll view was found.
        mFirstTime = false;
    }

    protected virtual void OnMove(UIPanel panel)
    {
        WrapContent();
    }

    [ContextMenu("Sort Based on Scroll Movement")]
    public void SortBasedOnScrollMovement()
    {
        // Stops when there is no scroll view or it moves along neither axis, leaving the children
        // untouched.
        if (!CacheScrollView()) return;

        // UIGrid.SortBasedOnScrollMovement copy code
        // Cache all of the children
        mChildren.Clear();
        // Children are taken in hierarchy order, which becomes their slot order.
        for (int i = 0; i < mTrans.childCount; ++i)
        {
            mChildren.Add(mTrans.GetChild(i));
        }

        ResetChildPositions();
    }

    [ContextMenu("Sort Alphabetically")]
    public void SortAlphabetically ()
    {
        if (!CacheScrollView()) return;
        
        // UIGrid.SortAlphabetically copy code
        mChildren.Clear();
        for (int i = 0; i < mTrans.childCount; ++i)
            mChildren.Add(mTrans.GetChild(i));

        // Same as the method above, except that slot order follows UIGrid.SortByName.
        mChildren.Sort(UIGrid.SortByName);

        ResetChildPositions();
    }

    protected bool CacheScrollView()
    {
        // Besides caching references, every call adds a new hidden child named inactive under the
        // panel to hold parked items.
        mTrans = transform;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        mScroll = mPanel.GetComponent<UIScrollView>();
        mInactiveTrans = NGUITools.AddChild(mPanel.gameObject).transform;
        mInactiveTrans.name = "inactive";
        mInactiveTrans.gameObject.SetActive(false);

        if (mScroll == null) return false;
        // mHorizontal picks the layout: horizontal fills each column top to bottom, and vertical
        // fills each row left to right.
        if (mScroll.movement == UIScrollView.Movement.Horizontal)
        {
            mHorizontal = true;
        }
        else if (mScroll.movement == UIScrollView.Movement.Vertical)
        {
            mHorizontal = false;
        }
        else
        {
            return false;
        }

        return true;
    }

    private void ResetChildPositions()
    {
        // Scrollable when the items outnumber the visible cells, e.g. 2 rows by 5 columns with
        // maxIndex 10 gives 10 < 11.
        bool scrollable = (rowCount * colCount) < (maxIndex + 1);

        // Centers the grid across the scroll axis: 3 rows of height 100 give mOffsetY 100, so rows
        // sit at y 100, 0 and -100, and 4 columns of width 100 give mOffsetX -150, so columns sit
        // at -150, -50, 50 and 150.
        if (mHorizontal)
        {
            mOffsetX = 0;
            mOffsetY = (rowCount - 1) / 2.0f * itemHeight;
        }
        else
        {
            mOffsetX = -(colCount - 1) / 2.0f * itemWidth;
            mOffsetY = 0;
        }

        int currentChlidrenCount = mChildren.Count;
        int totalCount = mChildren.Count + mInactiveChildren.Count;
        // Only as many children are active as there are items, capped by the pool size.
        int actvieChlidrenCount = Mathf.Min(totalCount, maxIndex + 1);      

        // Shrinks first and then grows, so AppendChildren starts where the existing children end.
        UpdateOrRemoveChildren(scrollable, currentChlidrenCount, actvieChlidrenCount);
        AppendChildren(scrollable, currentChlidrenCount, actvieChlidrenCount);
        if (mScroll != null)
        {
            // Returns the scroll view to its start so slot 0 is in view.
            mScroll.ResetPosition();
        }
    }

    private void UpdateOrRemoveChildren(bool scrollable, int currentChlidrenCount, int actvieChlidrenCount)
    {
        // Walks backward so that removing a child from mChildren does not shift the indices still
        // to visit.
        for (int i = currentChlidrenCount - 1; i >= 0; --i)
        {
            Transform item = mChildren[i];
            if (i < actvieChlidrenCount)
            {
                NGUITools.SetActive(item.gameObject, true);
                item.localPosition = GetItemPosition(i);
                // In a scrollable list the visible slots are left for WrapContent's first-time
                // pass to fill; only slots past the visible cells, or every slot in a short list,
                // are filled here.
                if (!scrollable || i >= rowCount * colCount)
                {
                    UpdateItem(item, i, i);
                }
            }
            else
            {
                // Extra children are parked under the hidden holder for later reuse.
                mChildren.Remove(item);
                mInactiveChildren.Enqueue(item);
                item.SetParent(mInactiveTrans);
            }
        }
    }

    private void AppendChildren(bool scrollable, int currentChlidrenCount, int actvieChlidrenCount)
    {
        // The queue cannot run dry here: the number added is at most totalCount minus the active
        // children, which equals the queue's size.
        for (int i = currentChlidrenCount; i < actvieChlidrenCount; ++i)
        {
            Transform item = mInactiveChildren.Dequeue();
            NGUITools.SetActive(item.gameObject, true);
            mChildren.Add(item);
            item.SetParent(mTrans);

            item.localPosition = GetItemPosition(i);
            if (!scrollable || i >= rowCount * colCount)
            {
                UpdateItem(item, i, i);
            }
        }
    }

    private void ResetChildPositionsFromEnd()
    {
        // Maps the pool onto the last items: with maxIndex 100 and 12 children, children 0 to 11
        // show indices 89 to 100; with maxIndex 4, head is 0 and only 5 children are used.
        int head = Mathf.Max(0, maxIndex - (mChildren.Count - 1));
        int tail = maxIndex+1;
        int i = 0;
        for (int j = head; j < tail; j++)
        {
            Transform item = mChildren[i];
            item.localPosition = GetItemPosition(j);
            NGUITools.SetActive(item.gameObject, true);
            UpdateItem(item, i, j);
            i++;
        }
        // Parks any child beyond maxIndex, which only happens when the pool holds more children
        // than there are items.
        for (int k = mChildren.Count - 1; k > maxIndex; k--)
        {
            Transform item = mChildren[k];
            mChildren.Remove(item);
            mInactiveChildren.Enqueue(item);
            item.SetParent(mInactiveTrans);
        }
    }

    /// <summary>
    /// Refreshes the layout after maxIndex changes, either from the start or keeping the current
    /// scroll position where possible.
    /// </summary>
    public void UpdateContent(bool scrollToHead)
    {
        bool scrollable = (rowCount * colCount) < (maxIndex + 1);
        int totalCount = mChildren.Count + mInactiveChildren.Count;

        if (scrollToHead || (!scrollable))
        {
            // to head
            Debug.Log("UIWrapGrid: Scroll to head");
            ResetChildPositions();
        }
        else
        {
            // The list grew while some pool children were parked, so more are activated without
            // moving the view.
            if (mChildren.Count < totalCount && mChildren.Count < (maxIndex + 1))
            {
                // add to tail
                int currentChlidrenCount = mChildren.Count;
                int actvieChlidrenCount = Mathf.Min(totalCount, maxIndex + 1);
                AppendChildren(scrollable, currentChlidrenCount, actvieChlidrenCount);
            }
            else
            {
                // maybe to tail

                // get real index
                int realNewIndex = 0;
                // Finds the highest index currently shown, read back from each active child's
                // position.
                for (int i = 0, imax = mChildren.Count; i < imax; i++)
                {
                    Transform item = mChildren[i];
                    if (NGUITools.GetActive(item.gameObject))
                    {
                        int realIndex = GetRealIndex(item.localPosition);
                        if (realNewIndex < realIndex)
                        {
                            realNewIndex = realIndex;
                        }
                    }
                }
                // The list shrank past the shown items, so the pool is rebuilt from the end and
                // the view scrolls back by the difference in columns or rows; e.g. 2 rows, highest
                // index 120 and maxIndex 100 give 60 - 50 = 10 columns.
                if (realNewIndex > maxIndex)
                {
                    // to tail
                    Debug.Log("UIWrapGrid: Scroll to tail");
                    ResetChildPositionsFromEnd();
                    if (mHorizontal)
                    {
                        int oldScroll = realNewIndex /rowCount;
                        int newScroll = maxIndex / rowCount;
                        mScroll.MoveRelative(new Vector3((oldScroll - newScroll) * itemWidth, 0, 0));
                    }
                    else
                    {
                        int oldScroll = realNewIndex / colCount;
                        int newScroll = maxIndex / colCount;
                        mScroll.MoveRelative(new Vector3(0, (oldScroll - newScroll) * -itemHeight, 0));
                    }
                    // Skips the refresh below, since ResetChildPositionsFromEnd has already filled
                    // every child.
                    return;
                }
            }
        }

        mFirstTime = true;      // to ensure WrapContent invoke OnFirstTime
        // Reapplies content to every in-range child on each path that did not return above.
        WrapContent();
    }

    // ex. current real index: 97-100
    // move to the tail
    // real index = 99-100
    public void ScrollToTail()
    {
        // Fills the pool with the last items first, then shifts the view so the last column or row
        // comes into view.
        ResetChildPositionsFromEnd();

        if (mHorizontal)
        {
            //total column
            int totalCol = Mathf.CeilToInt((maxIndex + 1) / (float)rowCount);
            // E.g. maxIndex 100 with 2 rows gives ceil(101 / 2) = 51 columns; with 5 visible
            // columns the view moves left by 46.5 item widths.
            if (totalCol >= colCount)       // enough to scroll
            {
                //offset column for last 1 column
                int offsetCol = totalCol - colCount;
                mScroll.MoveRelative(new Vector3(-(offsetCol + 0.5f) * itemWidth, 0, 0));
            }
        }
        else
        {
            //total row
            int totalRow = Mathf.CeilToInt((maxIndex + 1) / (float)colCount);
            // Same as the horizontal case along y, moving the content up by the rows beyond the
            // visible ones plus half a row.
            if (totalRow >= rowCount)       // enough to scroll
            {
                //offset row for last 1 row
                int offsetRow = totalRow - rowCount;
                mScroll.MoveRelative(new Vector3(0, (offsetRow + 0.5f) * itemHeight, 0));
            }
        }

        // Makes the scroll view recompute its bounds from the repositioned children.
        mScroll.InvalidateBounds();
        mScroll.restrictWithinPanel = true;
    }

    public void WrapContent()
    {
        if (mPanel == null || mScroll == null) return;

        int maxRenderIndex = rowCount * colCount;
        // Every item fits in the visible cells, so nothing wraps and only the first-time
        // bookkeeping runs.
        if (maxIndex + 1 <= maxRenderIndex)
        {
            // all child is being rendered
            mScroll.restrictWithinPanel = true;
            OnFirstTime();
            return;
        }

        int totalCount = mChildren.Count + mInactiveChildren.Count;
        // Half the pool's span along the scroll axis: 12 children in 2 rows of width 100 make 6
        // columns, so halfRows is 300 and a wrapped child jumps 600.
        float halfRows = mHorizontal ? (itemWidth * Mathf.Ceil((totalCount * 1.0f / rowCount)) * 0.5f) : (itemHeight * Mathf.Ceil((totalCount * 1.0f / colCount)) * 0.5f);

        // Panel corners are converted into the grid's local space so they compare directly with
        // child positions; corners 0 and 2 are opposite corners, so their midpoint is the panel
        // center.
        Vector3[] corners = mPanel.worldCorners;
        for (int i = 0; i < 4; ++i)
        {
            Vector3 v = corners[i];
            v = mTrans.InverseTransformPoint(v);
            corners[i] = v;
        }

        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        bool allWithinRange = true;
        float threshold = halfRows * 2;

        if (mHorizontal)
        {
            for (int i = 0, imax = mChildren.Count; i < imax; ++i)
            {
                Transform item = mChildren[i];

                float distance = item.localPosition.x - center.x;
                int realIndex = GetRealIndex(item.localPosition);
                // A child more than half the span behind the center moves ahead by a full span;
                // its new index must lie within range, or any index is accepted when minIndex
                // equals maxIndex.
                if (distance < -halfRows)
                {
                    Vector3 pos = item.localPosition;
                    pos.x += threshold;
                    distance = pos.x - center.x;
                    realIndex = GetRealIndex(pos);

                    if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
                    {
                        item.localPosition = pos;
                        UpdateItem(item, i, realIndex);
                    }
                    else
                    {
                        // A rejected move leaves the child in place and marks the content as out
                        // of range.
                        allWithinRange = false;
                    }
                }
                else if (distance > halfRows)
                {
                    Vector3 pos = item.localPosition;
                    pos.x -= threshold;
                    distance = pos.x - center.x;
                    realIndex = GetRealIndex(pos);

                    if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
                    {
                        item.localPosition = pos;
                        UpdateItem(item, i, realIndex);
                    }
                    else
                    {
                        allWithinRange = false;
                    }
                }
                else if (mFirstTime && (minIndex <= realIndex && realIndex <= maxIndex))
                {
                    // dump e.g. resetChildPosition()/ResetChildPositionsFromEnd() after setLocalPosition()
                    UpdateItem(item, i, realIndex);
                }

                // For the children holding the first or last index, checks whether that item has
                // passed its edge of the panel; if so, the bounds are recomputed below.
                if (realIndex == minIndex)
                {
                    float range = item.localPosition.x - center.x + mPanel.clipOffset.x - mTrans.localPosition.x;
                    if (range < corners[2].x - itemWidth / 2f)
                    {
                        allWithinRange = false;
                    }
                }
                else if (realIndex == maxIndex)
                {
                    float range = item.localPosition.x - center.x + mPanel.clipOffset.x - mTrans.localPosition.x;
                    if (range > corners[0].x + itemWidth / 2f)
                    {
                        allWithinRange = false;
                    }
                }
            }
        }
        else
        {
            for (int i = 0, imax = mChildren.Count; i < imax; ++i)
            {
                Transform item = mChildren[i];
                float distance = item.localPosition.y - center.y;
                int realIndex = GetRealIndex(item.localPosition);
                // Vertical mirror of the loop above along y, where higher indices sit lower, so a
                // child far below the center moves up to an earlier index.
                if (distance < -halfRows)
                {
                    Vector3 pos = item.localPosition;
                    pos.y += threshold;
                    distance = pos.y - center.y;
                    realIndex = GetRealIndex(pos);

                    if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
                    {
                        item.localPosition = pos;
                        UpdateItem(item, i, realIndex);
                    }
                    else
                    {
                        allWithinRange = false;
                    }
                }
                else if (distance > halfRows)
                {
                    Vector3 pos = item.localPosition;
                    pos.y -= threshold;
                    distance = pos.y - center.y;
                    realIndex = GetRealIndex(pos);

                    if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
                    {
                        item.localPosition = pos;
                        UpdateItem(item, i, realIndex);
                    }
                    else
                    {
                        allWithinRange = false;
                    }
                }
                else if (mFirstTime && (minIndex <= realIndex && realIndex <= maxIndex))
                {
                    // dump e.g. resetChildPosition()/ResetChildPositionsFromEnd() after setLocalPosition()
                    UpdateItem(item, i, realIndex);
                }

                if (realIndex == minIndex)
                {
                    float range = item.localPosition.y - center.y + mPanel.clipOffset.y - mTrans.localPosition.y;
                    if (range < corners[2].y - itemHeight / 2f)
                    {
                        allWithinRange = false;
                    }
                }
                else if (realIndex == maxIndex)
                {
                    float range = item.localPosition.y - center.y + mPanel.clipOffset.y - mTrans.localPosition.y;
                    if (range > corners[0].y + itemHeight / 2f)
                    {
                        allWithinRange = false;
                    }
                }
            }
        }

        // Bounds are recomputed only when a wrap was refused or an end item passed its edge.
        if (!allWithinRange)
        {
            mScroll.InvalidateBounds();
        }

        OnFirstTime();
    }

    /// <summary>
    /// Does its work once per refresh: clears mFirstTime, releases the scroll view's press state,
    /// and raises onInitializeItemFinished on the first refresh only.
    /// </summary>
    void OnFirstTime()
    {
        if (mFirstTime)
        {
            mFirstTime = false;
            mScroll.Press(false);       // flush button state (it will be pressed because of first time)
            if (!mItemInited)
            {
                mItemInited = true;
                if(onInitializeItemFinished != null)
                {
                    onInitializeItemFinished();
                }
            }
        }
    }

    /// <summary>
    /// Unity calls this in the editor when inspector values change; it keeps maxIndex at least
    /// minIndex.
    /// </summary>
    void OnValidate()
    {
        if (maxIndex < minIndex)
        {
            maxIndex = minIndex;
        }
        if (minIndex > maxIndex)
        {
            maxIndex = minIndex;
        }
    }

    /// <summary>
    /// Override point for subclasses; the default only forwards to onInitializeItem and does
    /// nothing when none is set.
    /// </summary>
    protected virtual void UpdateItem(Transform item, int wrapIndex, int realIndex)
    {
        if (onInitializeItem != null)
        {
            onInitializeItem(item.gameObject, wrapIndex, realIndex);
        }
    }

    /// <summary>
    /// Inverse of GetItemPosition, with rounding absorbing small drift in positions; e.g. vertical
    /// with 4 columns of width 100 and mOffsetX -150, the point (50, -200) gives row 2, column 2,
    /// index 10.
    /// </summary>
    private int GetRealIndex(Vector3 position)
    {
        int result;
        int y = Mathf.RoundToInt((position.y - mOffsetY) / -itemHeight);
        int x = Mathf.RoundToInt((position.x - mOffsetX) / itemWidth);
        if (mHorizontal)
        {
            result = y + x * rowCount;
        }
        else
        {
            result = y * colCount + x;
        }
        return result;
    }

    /// <summary>
    /// Horizontal lists fill each column before the next, e.g. with 3 rows index 7 is column 2, row
    /// 1; vertical lists fill each row, e.g. with 4 columns index 10 is row 2, column 2.
    /// </summary>
    private Vector3 GetItemPosition(int index)
    {
        if (mHorizontal)
        {
            int x = index / rowCount;
            int y = index % rowCount;
            return new Vector3(x * itemWidth + mOffsetX, -y * itemHeight + mOffsetY, 0);
        }
        else {
            int x = index % colCount;
            int y = index / colCount;
            return new Vector3(x * itemWidth + mOffsetX, -y * itemHeight + mOffsetY, 0);
        }
    }
}
