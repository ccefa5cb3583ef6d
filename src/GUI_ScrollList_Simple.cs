/*
 * Drag-scrolls a container along one axis with momentum, clamped between minContainerPos and
 * maxContainerPos. A drag starts when GUI_2D reports this transform as the tapped-down object and
 * ends on mouse release; with snap objects set, release picks the one nearest snapCenter and the
 * container then glides until it sits on snapCenter.
 */
using UnityEngine;

public class GUI_ScrollList_Simple : MonoBehaviour
{
	public enum eType
	{
		vertical,
		horizontal,
	}

	public eType type = eType.vertical;
	public Transform container;
	public float minContainerPos;
	public float maxContainerPos;
	public Transform[] snapToObjects;
	public float snapCenter;

	#region Properties

	float scrollSpeed = 30f;
	float scrMaxScrollSpeed = 10f;
	float scrMomentumFade = 20f;

	bool isScrolling = false;
	Vector2 scrPointerStartPos = new Vector2();
	Vector3 scrPrevPointerPos = new Vector3();
	float scrMomentum = 0.0f;
	bool isSnapping = false;
	float containerSnapPos = 0.0f;
	/// <summary>
	/// Index into snapToObjects; set on release or by SetSnapedObjectIndex, which does not move the
	/// container.
	/// </summary>
	int snappedObjectIdx = 0;

	#endregion

	/// <summary>
	/// Returns null when the index is past the end, for example when no snap objects are set.
	/// </summary>
	public Transform GetSnappedObject()
	{
		if (snappedObjectIdx < snapToObjects.Length) {
			return snapToObjects[snappedObjectIdx];
		}
		return null;
	}

	public int GetSnappedObjectIndex()
	{
		return snappedObjectIdx;
	}

	public void SetSnapedObjectIndex(int idx)
	{
		snappedObjectIdx = idx;
	}

	void Update()
	{
		if (GUI_2D.Instance.tappedDownObject == transform) {
			Vector2 tapPosition = GUI_2D.Instance.GUICamera.ScreenToWorldPoint(Input.mousePosition);
			scrPointerStartPos = tapPosition;
			scrPrevPointerPos = Input.mousePosition;
			isScrolling = true;
		}
		if (Input.GetMouseButtonUp(0) && isScrolling) {
			isScrolling = false;

			float m = Mathf.Abs(scrMomentum);
			m = Mathf.Min(m, scrMaxScrollSpeed);
			scrMomentum = m * Mathf.Sign(scrMomentum);

			isSnapping = snapToObjects.Length > 0;
			if (isSnapping) {
				// Picks the snap object whose world position on the axis is nearest snapCenter;
				// containerSnapPos is the container position that moves it onto snapCenter. An
				// object 9999 or more away is never picked.
				float shortestDistance = 9999f;
				int shortestIdx = -1;
				for (int i = 0; i < snapToObjects.Length; ++i) {
					float tempSnap;
					if (type == eType.vertical) {
						tempSnap = snapCenter - snapToObjects[i].position.y;
					}
					else {
						tempSnap = snapCenter - snapToObjects[i].position.x;
					}
					if (Mathf.Abs(tempSnap) < shortestDistance) {
						shortestDistance = Mathf.Abs(tempSnap);
						shortestIdx = i;
						snappedObjectIdx = i;
						if (type == eType.vertical) {
							containerSnapPos = container.transform.localPosition.y + tempSnap;
						}
						else {
							containerSnapPos = container.transform.localPosition.x + tempSnap;
						}
					}
				}
			}
		}
		Vector3 finalV = container.transform.localPosition;
		if (isScrolling) {
			if (type == eType.vertical) {
				scrMomentum = scrPrevPointerPos.y - Input.mousePosition.y;
				finalV.y -= scrMomentum * scrollSpeed * Time.deltaTime;
			}
			else {
				scrMomentum = scrPrevPointerPos.x - Input.mousePosition.x;
				finalV.x -= scrMomentum * scrollSpeed * Time.deltaTime;
			}
		}
		else {
			// While snapping, momentum is replaced each frame by 30% of the remaining offset
			// before the usual fade. Example: offset 10 gives momentum 3; after fading by 20 per
			// second at 0.02 s it is 2.6, moving 2.6*30*0.02 = 1.56 toward the target.
			if (isSnapping) {
				float prevSnappingOffset;
				if (type == eType.vertical) {
					prevSnappingOffset = containerSnapPos - finalV.y;
				}
				else {
					prevSnappingOffset = containerSnapPos - finalV.x;
				}
				scrMomentum = -prevSnappingOffset * 0.3f;
				if (Mathf.Abs(prevSnappingOffset) < 0.1f) {
					isSnapping = false;
				}
			}
			// Below 0.3 momentum is left alone and the container stops moving.
			if (Mathf.Abs(scrMomentum) > 0.3f) {
				float m = Mathf.Abs(scrMomentum);
				m -= scrMomentumFade * Time.deltaTime;
				m = Mathf.Max(m, 0);
				scrMomentum = m * Mathf.Sign(scrMomentum);

				if (type == eType.vertical) {
					finalV.y -= scrMomentum * scrollSpeed * Time.deltaTime;
				}
				else {
					finalV.x -= scrMomentum * scrollSpeed * Time.deltaTime;
				}
			}
		}
		// Clamped every frame, so a snap target outside the limits is never reached exactly.
		if (type == eType.vertical) {
			finalV.y = Mathf.Clamp(finalV.y, minContainerPos, maxContainerPos);
		}
		else {
			finalV.x = Mathf.Clamp(finalV.x, minContainerPos, maxContainerPos);
		}
		container.localPosition = finalV;
		scrPrevPointerPos = Input.mousePosition;
	}

	/// <summary>
	/// Lets other code start or stop a drag without a tap on this transform.
	/// </summary>
	public void SetScrolling(bool b)
	{
		isScrolling = b;
	}
}
