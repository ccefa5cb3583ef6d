/*
 * Renders a camera from a randomly picked preset pose into a render texture and keeps the newest
 * shots with their epicness scores. ConvertRT then crops one into a 4:3 Texture2D. TakePicture is
 * a coroutine, and it sets the static width and height that ConvertRT later reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BestMoments : MonoBehaviour 
{
	public static int width = 1000;
	public static int height = 650;
	
	public List<Shot> shots = new List<Shot>();

	private List<float> events = new List<float>();
	public List<Vector3> rPoses;
	public List<Vector3> rRotats;

	private bool isEnabled = true;
	public Camera camera;

	private float lastScreenShot;

	void Start () 
	{
	}

	public void SetEnabled(bool e) { isEnabled = e; }

	void CalcSize()
	{
		// Caps width at 1024 and keeps the screen's aspect: a 1920x1080 screen gives 1024x576, and
		// an 800x600 screen stays 800x600.
		width = Mathf.Min(1024, Screen.width);
		height = (int)((float)width / (float)Screen.width * Screen.height);
	}

	public IEnumerator TakePicture(float epicness)
	{
		if (!isEnabled) yield break;

		// Screen can be resized any time :( :(
		CalcSize();

		yield return new WaitForEndOfFrame();

		//Getting random camera pose
		int camPose = Random.Range(0, rPoses.Count);

		// rRotats is read at the same index as rPoses, so the two lists must line up pose for
		// pose.
		camera.transform.localEulerAngles = rRotats[camPose];

		camera.transform.localPosition = rPoses[camPose];

		camera.gameObject.SetActive(true);
		
		RenderTexture rt = new RenderTexture(width, height, 24);
		camera.targetTexture = rt;
		camera.Render();

		RenderTexture.active = rt;

		camera.targetTexture = null;
		RenderTexture.active = null;

		shots.Add(new Shot(rt, epicness));

		camera.gameObject.SetActive(false);

		yield return new WaitForEndOfFrame();

		// The list is trimmed after adding, so at most two shots stay and the oldest goes first,
		// its render texture freed with it.
		if(shots.Count>=3)
		{
			Destroy(shots[0].rt_shot);
			shots.RemoveAt(0);
		}
	}

	public Texture2D ConvertRT(RenderTexture rt)
	{
		camera.gameObject.SetActive(true);
		
		// Crops the centred 4:3 region; with height 576 this is 576/3*4 = 768 wide, read from x =
		// (1024-768)/2 = 128.
		int width = height/3*4;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		RenderTexture.active = rt;
		tex.ReadPixels(new Rect((BestMoments.width - width)/2, 0, width, height), 0, 0);
		tex.Apply();

		camera.targetTexture = null;
		RenderTexture.active = null;
		
		camera.gameObject.SetActive(false);

		return tex;
	}
	
	public void AddEvent()
	{
	}

	void Update ()
	{
	}
}
