/*
 * Makes a Unity ScrollRect settle on fixed pages after each drag. Pages are normalized scroll
 * positions, either set by hand in TargetPositions or generated in Start from the PositionsMatrix
 * grid. The drag handlers record where and when a drag began. On release, a quick short swipe
 * moves one page along and anything else picks the closest page. Update then eases the scroll
 * toward that page and raises OnPageScrolledEvent with the page index once it arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ScrollSnapRect : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public delegate void OnPageScrolledDelegate(int pageId);

    public List<Vector2> TargetPositions = new List<Vector2>();
    public float DecelerationRate = 10f;
    public int StartIndex = 0;
    /// <summary>
    /// Per-axis bounds, in normalized scroll units, that the travel of a drag must fall within to
    /// count as a fast swipe; FastSwipeMaxTime caps the drag's duration in unscaled seconds.
    /// </summary>
    public Vector2 FastSwipeMinDistance;
    public Vector2 FastSwipeMaxDistance;
    public float FastSwipeMaxTime = 0.3f;

    private ScrollRect scroll;
    private Vector2 LerpTo;
    private bool IsLerp;
    private bool IsDrag;
    private float drag_time;
    private Vector2 drag_start;
    

    // Flexible scrollview parametres
    public Vector2 PositionsMatrix; // x * y
    /// <summary>
    /// Index into TargetPositions of the page shown or targeted; fast swipes step from it and it is
    /// passed to OnPageScrolledEvent.
    /// </summary>
    int current_pos;

    public OnPageScrolledDelegate OnPageScrolledEvent;

    // Use this for initialization
    public void Start()
    {         
        scroll = GetComponent<ScrollRect>();
        IsLerp = false;
        SetPositions();
        // Clamping keeps an out-of-range inspector value on a real page; TargetPositions must hold
        // at least one entry by this point.
        StartIndex = Mathf.Clamp(StartIndex, 0, TargetPositions.Count - 1);
        current_pos = StartIndex;
        scroll.normalizedPosition = TargetPositions[StartIndex];
    }

    public bool IsLerped()
    {
        return IsLerp;
    }

    // Update is called once per frame
    public void Update()
    {
        if (!IsLerp)
            return;

        // The horizontal axis is checked first, so a ScrollRect that scrolls on both axes only
        // animates x.
        if (scroll.horizontal)
        {
            // Moves a fixed share of the remaining gap each frame, in unscaled time so that it also runs
            // while the game is paused: with DecelerationRate 10 at 60
            // fps the factor is about 0.17, and Min caps it at 1 on long frames so it never
            // overshoots. Because this only approaches the target, a closeness threshold ends the
            // animation.
            scroll.horizontalNormalizedPosition = Mathf.Lerp(scroll.horizontalNormalizedPosition, LerpTo.x, Mathf.Min(DecelerationRate * Time.unscaledDeltaTime, 1));
            if (Mathf.Abs(scroll.horizontalNormalizedPosition - LerpTo.x) < 0.01f)
            {
                // Snapping exactly and zeroing velocity stops the ScrollRect's own inertia from
                // drifting off the page after the animation ends.
                scroll.normalizedPosition = LerpTo;
                IsLerp = false;
                scroll.velocity = Vector2.zero;
                if (OnPageScrolledEvent != null && OnPageScrolledEvent.GetInvocationList().Length > 0)
                    OnPageScrolledEvent(current_pos);
            }
        }
        else if (scroll.vertical)
        {
            scroll.verticalNormalizedPosition = Mathf.Lerp(scroll.verticalNormalizedPosition, LerpTo.y, Mathf.Min(DecelerationRate * Time.unscaledDeltaTime, 1));
            if (Mathf.Abs(scroll.verticalNormalizedPosition - LerpTo.y) < 0.0001f)
            {
                scroll.normalizedPosition = LerpTo;
                IsLerp = false;
                scroll.velocity = Vector2.zero;
                if (OnPageScrolledEvent != null && OnPageScrolledEvent.GetInvocationList().Length > 0)
                    OnPageScrolledEvent(current_pos);
            }
        }
    }

    /// <summary>
    /// Builds the grid row by row with x varying fastest, so index = y * columns + x; for
    /// PositionsMatrix (3, 2) the positions are (0,0), (0.5,0), (1,0), (0,1), (0.5,1), (1,1).
    /// Max(count - 1, 1) avoids dividing by zero when an axis has a single entry, giving 0 on that
    /// axis. Nothing is generated when positions were set by hand.
    /// </summary>
    private void SetPositions()
    {
        if (TargetPositions.Count == 0)
        {
            for (int y = 0; y < PositionsMatrix.y; y++)
            {
                for (int x = 0; x < PositionsMatrix.x; x++)
                {
                    TargetPositions.Add(new Vector2(x / Mathf.Max(PositionsMatrix.x - 1, 1), y / Mathf.Max(PositionsMatrix.y - 1, 1)));
                }
            }
        }
    }

    public void LerpToPosition(int idx)
    {
        // Clamping makes a step past either end stay on the first or last page instead of indexing
        // outside the list.
        idx = Mathf.Clamp(idx, 0, TargetPositions.Count - 1);
        LerpTo = TargetPositions[idx];
        IsLerp = true;
        IsDrag = false;
        current_pos = idx;
    }


    /// <summary>
    /// diff is start minus end position, so a positive value means the scroll position decreased
    /// and the previous index is chosen; in a grid, stepping one index moves along the row-major
    /// order.
    /// </summary>
    private void NeighbourPosition(Vector2 diff)
    {
        // Diff on x
        if (PositionsMatrix.x > 1)
        {
            if (diff.x > 0)
                LerpToPosition(current_pos - 1);
            else
                LerpToPosition(current_pos + 1);
        }
        else // Diff on y
        {
            if (diff.y > 0)
                LerpToPosition(current_pos - 1);
            else
                LerpToPosition(current_pos + 1);
        }
    }

    /// <summary>
    /// Picks the page with the smallest squared distance from the current scroll position; squaring
    /// skips a square root without changing the order, ties keep the lower index, and an empty list
    /// returns current_pos.
    /// </summary>
    private int GetNearestPosition()
    {
        Vector2 currentPos = scroll.normalizedPosition;
        float tmpDmag = float.MaxValue;
        float magnitude;
        int nearestPos = current_pos;

        for (int i = 0; i < TargetPositions.Count; i++)
        {
            magnitude = (currentPos - TargetPositions[i]).sqrMagnitude;
            if (magnitude < tmpDmag)
            {
                tmpDmag = magnitude;
                nearestPos = i;
            }
        }

        return nearestPos;
    }

    public void OnBeginDrag(PointerEventData aEventData)
    {
        // Stops any running snap so the user's drag takes over, and resets IsDrag so OnDrag
        // records a fresh start.
        IsLerp = false;
        IsDrag = false;
    }
    public void OnEndDrag(PointerEventData aEventData)
    {
        Vector2 diff = drag_start - scroll.normalizedPosition;

        // Diff on x or y
        if (PositionsMatrix.x > 1)
        {
            // A fast swipe needs the drag to last at most FastSwipeMaxTime and travel within the
            // min and max bounds on the active axis. For example, with limits of 0.3 s, 0.05 and
            // 0.5, a 0.2 s drag of 0.1 moves one page, while a 0.5 s drag snaps to the nearest
            // page. Unscaled time keeps this working while the game is paused.
            if (Time.unscaledTime - drag_time <= FastSwipeMaxTime &&
            Mathf.Abs(diff.x) >= FastSwipeMinDistance.x && Mathf.Abs(diff.x) <= FastSwipeMaxDistance.x)
                NeighbourPosition(diff);
            else
                LerpToPosition(GetNearestPosition());
        }
        else
        {
            if (Time.unscaledTime - drag_time <= FastSwipeMaxTime &&
            Mathf.Abs(diff.y) >= FastSwipeMinDistance.y && Mathf.Abs(diff.y) <= FastSwipeMaxDistance.y)
                NeighbourPosition(diff);
            else
                LerpToPosition(GetNearestPosition());
        }

        IsDrag = false;
    }
    public void OnDrag(PointerEventData aEventData)
    {
        // Only the first drag event of a gesture records the start time and position; later events
        // skip this until OnBeginDrag, OnEndDrag or a snap clears IsDrag.
        if (!IsDrag)
        {
            IsDrag = true;
            drag_time = Time.unscaledTime;
            drag_start = scroll.normalizedPosition;
        }
    }
}
