/*
 * Stacks added elements downward inside a container and scrolls that container vertically by mouse
 * drag with momentum. SetSize places the top and bottom masks on the board's edges and moves the
 * container's origin to the top edge; Add positions each element and recomputes the scroll limits;
 * UpdateScroll moves the container every frame and clamps it to those limits. Removing an element
 * clears the list and re-adds the rest in order, which recomputes positions and limits.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUI_ScrollListVertical : GUI_ScrollList
{
	public Transform topMask;
	public Transform bottomMask;

	#region Scroll Properties
	bool isScrolling = false;
	Vector2 scrPointerStartPos = new Vector2();
	Vector3 scrPrevPointerPos = new Vector3();
	float scrMomentum = 0.0f;
	#endregion

	#region MonoBehaviour

	protected override void Start()
	{
		Init();
	}

	#endregion

	#region Init Interface

	public override void Init()
	{
		// Starts with an empty list, so layout and limits are only valid after Add calls.
		elements = new List<ScrollListElement>();
		SetSize(boardSize);
	}

	public override void SetSize(Vector2 dimensions)
	{
		boardSize = dimensions;

		Vector3 pos = new Vector3();
		pos.x = transform.position.x;
		pos.y = transform.position.y + boardSize.y / 2;
		pos.z = transform.position.z;
		topMask.position = pos;

		// Each mask is scaled to the board width and 3000 units tall.
		pos.x = boardSize.x;
		pos.y = 3000;
		pos.z = 1;
		topMask.localScale = pos;

		pos.x = transform.position.x;
		pos.y = transform.position.y - boardSize.y / 2;
		pos.z = transform.position.z;
		bottomMask.position = pos;

		pos.x = boardSize.x;
		pos.y = 3000;
		pos.z = 1;
		bottomMask.localScale = pos;

		Vector3 tempPos = container.transform.localPosition;
		// The container's origin starts at the board's top edge, which is where the first element
		// hangs from.
		tempPos.y = boardSize.y / 2;
		container.transform.localPosition = tempPos;
	}

	public override void Add(GameObject element, float size)
	{
		ScrollListElement sle = new ScrollListElement(element, size);

		// Places the new element below all existing ones using the first element's half size.
		// Example: spacing 10, sizes 100 then 50: the first lands at -50-10 = -60, the second at
		// -50-10-100-10 = -170.
		float height = 0.0f;
		if (elements.Count == 0)
			height = -size / 2 - elementSpacing;
		else
			height = -elements[0].size / 2 - elementSpacing;

		for (int i = 0; i < elements.Count; ++i) {
			height -= elements[i].size;
			height -= elementSpacing;
		}
		element.transform.SetParent(container, false);
		element.transform.localPosition = new Vector3(0, height, 0);
		element.transform.localScale = Vector3.one;

		elements.Add(sle);


		// Limits: min is half the board height; max adds each size plus spacing, subtracts the
		// board height less one spacing, and both widen by containerExtraSpace. Example: board
		// 400, sizes 100 and 50, spacing 10, no extra: max 200+110+60-390 = -20, below min, so it
		// becomes 200 and nothing scrolls.
		minContainerPos = boardSize.y / 2;
		maxContainerPos = minContainerPos;
		for (int i = 0; i < elements.Count; ++i) {
			maxContainerPos += elements[i].size;
			maxContainerPos += elementSpacing;
		}
		maxContainerPos -= boardSize.y - elementSpacing;
		maxContainerPos += containerExtraSpace;
		minContainerPos -= containerExtraSpace;
		if (maxContainerPos < minContainerPos) {
			maxContainerPos = minContainerPos;
		}
	}

	/// <summary>
	/// Drops only the first entry matching the object, then re-adds the rest to recompute positions
	/// and limits; an unknown object is simply re-laid.
	/// </summary>
	public override void Remove(GameObject element)
	{
		int index = 0;
		for (index = 0; index < elements.Count; ++index) {
			if (elements[index].gameObject == element) {
				elements.RemoveAt(index);
				break;
			}
		}

		List<ScrollListElement> tempList = new List<ScrollListElement>(elements);
		elements.Clear();
		for (int i = 0; i < tempList.Count; ++i) {
			this.Add(tempList[i].gameObject, tempList[i].size);
		}
	}

	public override void Remove(int index)
	{
		throw new UnityException("NOT IMPLEMENTED");
	}

	#endregion

	protected override void Update()
	{
		UpdateScroll();
	}

	/// <summary>
	/// A drag starts only when the press falls inside the board rectangle, tested in the GUI
	/// camera's world space.
	/// </summary>
	protected override void UpdateScroll()
	{
		// handle scrolling input
		if (Input.GetMouseButtonDown(0)) {
			Vector2 tapPosition = GUI_2D.Instance.GUICamera.ScreenToWorldPoint(Input.mousePosition);
			Vector2 myPosition = transform.position;

			if (tapPosition.x > (myPosition.x - boardSize.x / 2) && tapPosition.x < (myPosition.x + boardSize.x / 2)
					&& tapPosition.y > (myPosition.y - boardSize.y / 2) && tapPosition.y < (myPosition.y + boardSize.y / 2)) {
				scrPointerStartPos = tapPosition;
				scrPrevPointerPos = Input.mousePosition;
				isScrolling = true;
			}
		}
		// On release, momentum keeps its sign but is capped at scrMaxScrollSpeed.
		if (Input.GetMouseButtonUp(0)) {
			isScrolling = false;

			float m = Mathf.Abs(scrMomentum);
			m = Mathf.Min(m, scrMaxScrollSpeed);
			scrMomentum = m * Mathf.Sign(scrMomentum);
		}
		if (isScrolling) {
			Vector3 finalV = container.transform.localPosition;
			// Momentum is the pointer's screen-pixel movement since the last frame; subtracting it
			// moves the container with the pointer.
			scrMomentum = scrPrevPointerPos.y - Input.mousePosition.y;

			finalV.y -= scrMomentum * scrollSpeed * Time.deltaTime;
			container.transform.localPosition = finalV;
		}
		else {
			// After release, momentum falls linearly by scrMomentumFade per second and stops
			// moving the list once it is 1 or less.
			if (Mathf.Abs(scrMomentum) > 1) {
				Vector3 finalV2 = container.transform.localPosition;
				float m = Mathf.Abs(scrMomentum);
				m -= scrMomentumFade * Time.deltaTime;
				m = Mathf.Max(m, 0);
				scrMomentum = m * Mathf.Sign(scrMomentum);

				finalV2.y -= scrMomentum * scrollSpeed * Time.deltaTime;
				container.transform.localPosition = finalV2;
			}
		}

		// Clamped after every kind of movement, so neither dragging nor momentum can pass the
		// limits.
		Vector3 V = container.transform.localPosition;
		if (V.y < minContainerPos) {
			V.y = minContainerPos;
			container.transform.localPosition = V;
		}
		else if (V.y > maxContainerPos) {
			V.y = maxContainerPos;
			container.transform.localPosition = V;
		}

		// Refreshed every frame, so each drag frame measures only that frame's pointer movement.
		scrPrevPointerPos = Input.mousePosition;
	}

	/// <summary>
	/// Draws the board area in the editor for placing the list.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = new Color(0, 1, 0, 0.5f);
		Gizmos.DrawCube(transform.position, new Vector3(boardSize.x, boardSize.y, 0));
	}
}
