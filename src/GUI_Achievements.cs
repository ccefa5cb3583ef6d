/*
 * Builds a sorted, scrollable list of achievement rows and scrolls it with a mouse or touch drag
 * that keeps momentum. Show calls Refresh to rebuild the rows. Update turns drag movement into
 * scrollSpeed, decays it each frame and moves scrollList within limits derived from the row count.
 * A tap on the platform button opens the Google Play Services achievement screen, and closing the
 * screen returns to the map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_Achievements : GUI_Base
{

	public GUI_Achievement_Component achi;
	public TextMesh lbl_achi;
	[Space(10)]

	public TextMesh lbl_progress;

	public Transform btn_gamecenter;

	public GameObject go_gamecenter;
	public GameObject go_playservices;

	public Transform scrollList;

	private Vector3 lastMouseDownPos;
	private float scrollSpeed;

	/// <summary>
	/// Rows created by Refresh; they are destroyed and rebuilt on each Refresh, and their count
	/// sets the scroll limit.
	/// </summary>
	private List<GUI_Achievement_Component> achiComps = new List<GUI_Achievement_Component>();

	public override IEnumerator Show (params object[] values)
	{
		Refresh();
		OnCloseAction = OnClose;

		go_gamecenter.SetActive (false);
		go_playservices.SetActive (false);
		go_playservices.SetActive (true);
		lbl_achi.SetText(string.Format(Localization.Localize("ACHI_gc"), Localization.Localize("GENERAL_googleplay")));

		yield return GUI_2D.Instance.StartCoroutine(base.Show());

		GUI_2D.Instance.ShowTopBar(transform, false);
	}

	/// <summary>
	/// Ignores input within 100 pixels of the top or bottom edge and while the popup background is
	/// active.
	/// </summary>
	private bool IsValidInputPosition()
	{
		return Input.mousePosition.y < (Screen.height - 100) && Input.mousePosition.y > 100 && !GUI_2D.Instance.go_popupBG.activeSelf;
	}

	public void Refresh()
	{
		for (int i = 0; i < achiComps.Count; i++) 
		{
			Destroy(achiComps[i].gameObject);
		}
		achiComps.Clear ();

		List<GameAchievement> achis = AchievementSystem.GetAvailableAchievements ();
		// Sorts in descending order, so the highest sort value comes first.
		achis.Sort((a1, a2) => { return a2.GetSortValue().CompareTo(a1.GetSortValue()); } );


		for (int i = 0; i < achis.Count; i++) 
		{
			GUI_Achievement_Component inst = Instantiate(achi) as GUI_Achievement_Component;
			inst.Set (achis[i]);
			inst.transform.SetParent(scrollList);
			// Rows sit 120 units apart going down, so row 2 is at y = -240.
			inst.transform.localPosition = Vector3.down * 120 * i;
			achiComps.Add(inst);
		}

		lbl_progress.SetText(AchievementSystem.GetCompletedAchievements(false) + "/" +AchievementSystem.GetMaxAchievements());

	}

	override protected void Update () 
	{
		base.Update ();


		if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
		{
			if(IsValidInputPosition())
			{
				lastMouseDownPos = Input.mousePosition;
			}
		}

		if(Input.GetMouseButton(0) || Input.GetMouseButton(1))
		{
			if(IsValidInputPosition())
			{
				// Vertical drag per second, scaled by 0.2. Moving 10 pixels in a 1/60 s frame
				// gives 600 × 0.2 = 120.
				float diff = (Input.mousePosition.y - lastMouseDownPos.y)/Time.deltaTime*0.20f	;

				if(diff!=0)
				{
					// At 60 fps the blend factor is 0.5, so the speed moves halfway toward the
					// drag value each frame.
					scrollSpeed = Mathf.Lerp(scrollSpeed, diff, Time.deltaTime * 30f);
				}

				lastMouseDownPos = Input.mousePosition;
			}
		}

		// Keeps the reference position current even when no button is held, so a new press starts
		// from the latest pointer position.
		if(IsValidInputPosition())
		{
			lastMouseDownPos = Input.mousePosition;
		}

		if(!Mathf.Approximately(scrollSpeed, 0f))
		{
			// Loses about a sixth of its speed per frame at 60 fps. Below 0.1 it snaps to zero so
			// scrolling stops.
			scrollSpeed -= scrollSpeed * Time.deltaTime * 10f;

			if(Mathf.Abs(scrollSpeed)<0.1f)
			{
				scrollSpeed = 0f;
			}
		}


		if(!Mathf.Approximately(scrollSpeed, 0f))
		{	
			float minPos = 160;
			// The upper limit grows with the row count: 10 rows give 120 × 7 + 50 = 890.
			float maxPos = (120f*(achiComps.Count-3f))+50f;

			Vector3 newPos = scrollList.position;
			newPos.y += scrollSpeed*Time.deltaTime*3;
			newPos.y = Mathf.Clamp(newPos.y, minPos, maxPos);

			scrollList.position = newPos;
		}


		if(GUI_2D.Instance.tappedObject == btn_gamecenter)
		{
			PluginManager.social.ShowAchievements(eSocialAdapter.GooglePlayServices);
		}







	}

	private IEnumerator OnClose()
	{	
		yield return GUI_2D.Instance.StartCoroutine(GUI_TopBar.OnMap());
	}
}
