/*
 * Shows a screenshot popup that offers sharing, with an extra reward line while the user still
 * qualifies for it. Show takes a start position and a texture, fills the labels and the image,
 * then hands off to the base Show, which plays a grow animation from that start position. Update
 * checks the tapped object each frame and starts the close or share coroutine while input is
 * enabled. The hide animation shrinks the panel back into the same start position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUI_BestMoments : GUI_Base
{
	/// <summary>
	/// Root that the show and hide animations scale and move between _startPos and the local
	/// origin.
	/// </summary>
	public Transform 	tr_anim_comp;
	
	public Transform 	btn_close;
    public Transform    btn_share;
	public TextMesh 	lbl_share_title;
	public TextMesh 	lbl_share;
	public MeshRenderer	img_shot;

	public MeshRenderer img_share_reward;
	public TextMesh lbl_share_reward;

    /// <summary>
    /// Local position the panel grows out of and shrinks back into, read from values[0] in Show.
    /// </summary>
    private Vector3     _startPos;
	private Texture2D	_texture;
	
	public override IEnumerator Show(params object[] values)
	{
		gameObject.SetActive(true);
		OnCloseAction = OnClose;
		// Update ignores taps while this is false, so the panel cannot be closed or shared during
		// setup.
		inputEnabled = false;

        // Callers must pass a Vector3 and then a Texture2D; any other types throw an
        // InvalidCastException at these casts.
        _startPos = (Vector3)values[0];
		_texture = (Texture2D)values[1];
		
		
		InitLabels();

		InitTexture();

		
		
		yield return GUI_2D.Instance.StartCoroutine(base.Show(new object[]{}));
	}
	
	protected override void Update()
	{
		base.Update();

		if(GUI_2D.Instance.tappedObject != null && inputEnabled)
		{
			if(GUI_2D.Instance.tappedObject == btn_close)
			{
                GUI_2D.Instance.StartCoroutine(OnClose());
			}
            else if(GUI_2D.Instance.tappedObject == btn_share)
            {
                GUI_2D.Instance.StartCoroutine(OnShare());
            }
		}
	}


    /// <summary>
    /// Grows the panel from scale 0.01 at _startPos to full size at the origin. actualTime rises by
    /// 2.5 per second, so at 60 frames per second each step is about 0.042 and the animation lasts
    /// about 0.4 seconds. Vector3.Lerp clamps, so overshooting 1 does no harm, and the final
    /// assignments snap to the exact end values.
    /// </summary>
    public override IEnumerator PlayShowAnim()
    {
        Vector3 startScale = new Vector3(0.01F, 0.01F, 0.01F);
        Vector3 endScale = new Vector3(1.0F, 1.0F, 1.0F);
        Vector3 endPos = new Vector3(0.0F, 0.0F, 0.0F);

        float actualTime = 0.0F;

        bool isRunning = true;
        while(isRunning)
        {

            tr_anim_comp.localScale = Vector3.Lerp(startScale, endScale, actualTime);
            tr_anim_comp.localPosition = Vector3.Lerp(_startPos, endPos, actualTime);

            yield return 0;

            // Checked after the yield, so the frame at actualTime >= 1 is drawn before the loop
            // ends.
            if(actualTime >= 1.0F) 
            {
                isRunning = false;
            }
            else
            {
                actualTime += Time.deltaTime * 2.5F;
            }
        }

        tr_anim_comp.localPosition = endPos;
        tr_anim_comp.localScale = endScale;
    }


    /// <summary>
    /// Mirror of PlayShowAnim: shrinks from full size at the origin back to scale 0.01 at _startPos
    /// at the same rate.
    /// </summary>
    public override IEnumerator PlayHideAnim()
    {
        Vector3 startScale = new Vector3(0.01F, 0.01F, 0.01F);
        Vector3 endScale = new Vector3(1.0F, 1.0F, 1.0F);
        Vector3 endPos = new Vector3(0.0F, 0.0F, 0.0F);

        float actualTime = 0.0F;

        bool isRunning = true;
        while(isRunning)
        {

            tr_anim_comp.localScale = Vector3.Lerp(endScale, startScale, actualTime);
            tr_anim_comp.localPosition = Vector3.Lerp(endPos, _startPos, actualTime);

            yield return 0;

            if(actualTime >= 1.0F) 
            {
                isRunning = false;
            }
            else
            {
                actualTime += Time.deltaTime * 2.5F;
            }
        }

        tr_anim_comp.localPosition = _startPos;
        tr_anim_comp.localScale = startScale;
    }

	private void InitLabels()
	{	
		lbl_share.SetText("SHARE", eFont.Font1, true, true);
        lbl_share_reward.SetText("+ bronz crate", eFont.Font1, true, true);

		// The longer title, the reward label and the reward icon appear only while the user still
		// qualifies for the share reward.
		var need_reward = User.NeedBestmomentsShareReward();
		if(need_reward)
		{
		lbl_share_title.SetText("Share your best moment and get a reward!", eFont.Font1, true, true);
		}
		else
		{
			lbl_share_title.SetText("Share your best moment!", eFont.Font1, true, true);
		}
        lbl_share_reward.gameObject.SetActive(need_reward);
        img_share_reward.gameObject.SetActive(need_reward);
	}

	private void InitTexture()
	{
		img_shot.material.color = Color.white;
		img_shot.material.mainTexture = _texture;
	}

    public IEnumerator OnShare()
    {
        // Share is called with an empty parameter dictionary.
        var pars = new Dictionary<string, string>();
        PluginManager.social.Share(pars);

        yield return 0;
    }
	
	IEnumerator OnClose()
	{
		// Clearing the flag first means repeated taps or close requests start only one close.
		if(inputEnabled)
		{
			inputEnabled = false;
			yield return GUI_2D.Instance.StartCoroutine(GUI_2D.Instance.CloseIE<GUI_BestMoments>());
		}
	}
}
