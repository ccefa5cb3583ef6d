/*
 * Horizontal list that lays its elements left to right inside a container and scrolls the
 * container by mouse drag with momentum. Add places each element and recomputes the container's
 * min and max x. While dragging, UpdateScroll turns the mouse delta into smoothed momentum; after
 * release it fades that momentum and clamps the container to the limits unless snapping is on.
 * With isSnapping, release picks the element nearest the main camera's viewport center as snapTo,
 * and momentum then pulls that element toward the center, while OnElementSnap reports the chosen
 * index. SetSize places and scales the left and right mask objects at the board's edges.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUI_ScrollListHorizontal : GUI_ScrollList
{
    public Transform rightMask, leftMask;

    [System.NonSerialized]
    public bool isSnapping = false;
    /// <summary>
    /// Element pulled toward the viewport center after release. Every GetElementAtScreenPos call
    /// resets it to null.
    /// </summary>
    private GameObject snapTo;
    public System.Action<int> OnElementSnap;

    private bool isScrolling;
    private Vector2 scrPointerStartPos;
    private Vector3 scrPrevPointerPos;
    /// <summary>
    /// Signed, smoothed pointer speed in screen pixels. A positive value moves the container left.
    /// </summary>
    private float scrMomentum;

    [System.NonSerialized]
    public bool needAutoSnap = true;

    protected override void Start()
    {
        Init();
    }

    public override void Init()
    {
        elements = new List<ScrollListElement>();
        SetSize(boardSize);

        // Puts the container at whatever minContainerPos holds from any earlier Add.
        Vector3 pos = container.transform.localPosition;
        pos.x = minContainerPos;
        container.transform.localPosition = pos;
    }

    public override void SetSize(Vector2 dimensions)
    {
        boardSize = dimensions;

        Vector3 rp;
        // The right mask is centered on the board's right edge and scaled 3000 wide by the board's
        // height; the left mask below mirrors it.
        rp.y = transform.position.y;
        rp.x = transform.position.x + boardSize.x / 2;
        rp.z = transform.position.z;
        rightMask.position = rp;
        rp.x = 3000;
        rp.y = boardSize.y;
        rp.z = 1;
        rightMask.localScale = rp;

        Vector3 lp;
        lp.y = transform.position.y;
        lp.x = transform.position.x - boardSize.x / 2;
        lp.z = transform.position.z;
        leftMask.position = lp;
        lp.x = 3000;
        lp.y = boardSize.y;
        lp.z = 1;
        leftMask.localScale = lp;
        Vector3 pos = container.transform.localPosition;
        pos.x = minContainerPos;
        container.transform.localPosition = pos;
    }

    public override void Add(GameObject element, float size)
    {
        ScrollListElement newListElement = new ScrollListElement(element, size);
        // The first element's center sits at half its own size plus spacing. Later elements start
        // from half the first element's size plus spacing, then add each earlier size and spacing.
        // Example with sizes 100 then 80 and spacing 10: the first lands at 60, the second at
        // 60+100+10 = 170.
        float newElementPos = elements.Count == 0 ? size / 2 + elementSpacing : elements[0].size / 2 + elementSpacing;

        for (int i = 0; i < elements.Count; i++)
        {
            newElementPos += elements[i].size;
            newElementPos += elementSpacing;
        }

        // Passing false keeps local values, and position and scale are then set explicitly.
        element.transform.SetParent(container, false);
        element.transform.localPosition = new Vector3(newElementPos, 0, 0);
        element.transform.localScale = Vector3.one;

        elements.Add(newListElement);

        // Example with board 400, sizes 100 and 80, spacing 10 and no extra space: max is -200.
        // Min goes -200-110-90+390 = -10 and is then clamped to min(-200, -10) = -200, so content
        // shorter than the board cannot scroll.
        maxContainerPos = -boardSize.x / 2;
        minContainerPos = maxContainerPos;
        for (int i = 0; i < elements.Count; i++)
        {
            minContainerPos -= elements[i].size;
            minContainerPos -= elementSpacing;
        }
        minContainerPos += boardSize.x - elementSpacing;
        maxContainerPos += containerExtraSpace;
        minContainerPos -= containerExtraSpace;
        minContainerPos = Mathf.Min(maxContainerPos, minContainerPos);
    }

    public override void Remove(GameObject element)
    {
        throw new UnityException("NOT IMPLEMENTED");
    }

    public override void Remove(int index)
    {
        throw new UnityException("NOT IMPLEMENTED");
    }

    protected override void Update()
    {
        UpdateScroll();
    }

    protected override void UpdateScroll()
    {
		if (Input.GetMouseButtonDown(0))
        {
			Vector3 clickPos = GUI_2D.Instance.GUICamera.ScreenToWorldPoint(Input.mousePosition);
            Vector3 self = transform.position;
            // A drag only starts when the press lands inside the board rectangle centered on this
            // transform, measured in the GUI camera's world units.
            if (clickPos.x > self.x - boardSize.x / 2 && clickPos.x < self.x + boardSize.x / 2 && clickPos.y > self.y - boardSize.y / 2 && clickPos.y < self.y + boardSize.y / 2)
            {
                scrPointerStartPos = clickPos;
                // The previous pointer position is kept in screen pixels, so deltas are in pixels,
                // while the start point is in world units.
                scrPrevPointerPos = Input.mousePosition;
                isScrolling = true;
            }

        }
        if (Input.GetMouseButtonUp(0))
        {
            isScrolling = false;

            // On release the momentum magnitude is capped at scrMaxScrollSpeed and its sign kept.
            // For example, -25 with a max of 10 becomes -10.
            float speed = scrMomentum;
            speed = Mathf.Abs(speed);
            speed = Mathf.Min(speed, scrMaxScrollSpeed);
            scrMomentum = speed * Mathf.Sign(scrMomentum);

            SetSnap();
        }
        if (isScrolling)
        {
            Vector3 cp = container.transform.localPosition;                                                                                   // CP = container position

            float delta = scrPrevPointerPos.x - Input.mousePosition.x;
            // Momentum eases toward this frame's pixel delta at ten times deltaTime per frame,
            // which smooths out jitter in the drag.
            scrMomentum += (delta-scrMomentum) * Time.deltaTime * 10;
            cp.x -= scrMomentum * scrollSpeed * Time.deltaTime;
            container.transform.localPosition = cp;

            if (isSnapping)
            {
                // The element nearest the center is reported every frame of the drag. This call
                // also clears snapTo until release picks a target again.
                int actId = GetElementAtScreenPos(new Vector3(0.5f, 0.5f, 0f));
                if (actId >= 0 && OnElementSnap != null)
                {
                    OnElementSnap(actId);
                }
            }
        }
        else
        {
            if (isSnapping && snapTo != null)
            {
                // Momentum becomes 0.3 times the world-x gap between snapTo and the viewport
                // center, so it shrinks as the element closes in. An element 20 units right of
                // center gives 6, which moves the container left.
                Vector3 vp3 = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));
                vp3.z = 0;
                float delta = snapTo.transform.position.x - vp3.x;
                scrMomentum = Mathf.Sign(delta) * Mathf.Abs(delta) * 0.3f;
            }
        }

        // Coasting after release: the momentum magnitude drops by scrMomentumFade per second and
        // is no longer applied once at or below 0.1. For example, 10 with a fade of 20 reaches
        // zero in half a second.
        if (!isScrolling && Mathf.Abs(scrMomentum) > 0.1f)
        {
            Vector3 cp = container.transform.localPosition;
            float speed = Mathf.Abs(scrMomentum);
            speed -= scrMomentumFade * Time.deltaTime;
            speed = Mathf.Max(speed, 0);
            scrMomentum = speed * Mathf.Sign(scrMomentum);
            cp.x -= scrMomentum * scrollSpeed * Time.deltaTime;
            container.transform.localPosition = cp;
        }

        // Limits are only enforced when snapping is off, so snapping can move the container past
        // min or max.
        if (!isSnapping)
        {
            Vector3 cp = container.transform.localPosition;
            if (cp.x < minContainerPos)
            {
                cp.x = minContainerPos;
                container.transform.localPosition = cp;
            }
            else if (cp.x > maxContainerPos)
            {
                cp.x = maxContainerPos;
                container.transform.localPosition = cp;
            }
        }
        // Recorded every frame, so the next delta covers exactly one frame of pointer movement.
        scrPrevPointerPos = Input.mousePosition;
    }

    private int GetElementAtScreenPos(Vector3 pos)
    {
        // An element only counts if its distance is under 9999; with none, -1 is returned.
        float nearest = 9999;
        snapTo = null;
        float delta;
        int elementId = -1;

        Vector3 vp3 = Camera.main.ViewportToWorldPoint(pos);
        vp3.z = 0;
        for (int i = 0; i < elements.Count; i++)
        {
            // Each element is measured as if shifted left by momentum times 5, capped at 100 for
            // positive momentum and uncapped when negative, so during a fling the elements still
            // moving toward the center count as nearer.
            delta = Vector3.Distance(vp3, elements[i].gameObject.transform.position + Vector3.left * Mathf.Min(scrMomentum * 5, 100));
            if (delta < nearest)
            {
                nearest = delta;
                elementId = i;
            }
        }

        return elementId;
    }

    public void SetSnap()
    {
        if (isSnapping && needAutoSnap)
        {
            // needAutoSnap lets callers turn off choosing a target on release while keeping
            // snapping on.
            SetSnap(GetElementAtScreenPos(new Vector3(0.5f, 0.5f, 0f)));
        }
    }

    public void SetSnap(int idx)
    {
        // Choosing the current target again does nothing, so OnElementSnap fires only on a change;
        // an index of -1 is ignored.
        if (idx >= 0 && snapTo != elements[idx].gameObject)
        {
            snapTo = elements[idx].gameObject;
            if (OnElementSnap != null)
            {
                OnElementSnap(idx);
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(0, 1, 0, 0.5f);
        // Green editor box covering the same area the click test in UpdateScroll uses.
        Gizmos.DrawCube(transform.position, new Vector3(boardSize.x, boardSize.y, 0));
    }
}
