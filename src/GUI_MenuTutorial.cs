/*
 * Runs a tutorial highlight for a set of menu objects. It moves them under its own transform,
 * animates an optional lock, popup and focus effect, and puts them back on hide. Show takes its
 * values as title, text, lock renderer and object list. It records each object's parent, scale and
 * local position in lists kept in the same order, then reparents the objects under tr_new_parent.
 * While the screen is shown, the first object pulses, and PlayHideAnim restores each object from
 * those lists by index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_MenuTutorial : GUI_Base
{
	public GameObject go_popup;

	public Transform tr_new_parent;
	public TextMesh lbl_title;
	public TextMesh lbl_text;

	private string _title;
	private string _text;

	/// <summary>
	/// These four lists share indices: entry i of the parent, scale and position lists belongs to
	/// object i.
	/// </summary>
	private List<GameObject> go_original_objects = new List<GameObject> ();
	private List<Transform> tr_original_parents = new List<Transform> ();

	private List<Vector3> original_scales = new List<Vector3> ();
	private List<Vector3> original_positions = new List<Vector3> ();

    public GameObject buttonFocusEffect;

    private MeshRenderer _img_lock;
    public ParticleSystem p_ps_fx_ChainExplosion;
    private ParticleSystem ps_fx_ChainExplosion;

	public override IEnumerator Show (params object[] values)
	{
		gameObject.SetActive(true);
        go_popup.SetActive(false);

		// A missing or null title or text leaves that label unchanged, and a null title also skips
		// the shake and popup steps in PlayShowAnim.
		_title = values.Length>0 && values[0]!=null?(string)values[0]:null;
		_text = values.Length>1 && values[1]!=null?(string)values[1]:null;
        // Entries 2 and 3 must be present. A null lock renderer skips the lock steps.
        _img_lock = (MeshRenderer)values[2];

		if(_title!=null)
		{
			lbl_title.SetText(_title);
		}

		if(_text!=null)
		{
			lbl_text.SetText(_text);
		}

        // Cleared each time so the indices stay aligned with the new object list.
        tr_original_parents.Clear();
        original_scales.Clear();
        original_positions.Clear();

		go_original_objects = (List<GameObject>)values[3];
		foreach(GameObject go in (List<GameObject>)values[3])
		{
			tr_original_parents.Add(go.transform.parent);
		}


		foreach(GameObject go in (List<GameObject>)values[3])
		{
			original_scales.Add(go.transform.localScale);
		}


		foreach(GameObject go in (List<GameObject>)values[3])
		{
			original_positions.Add(go.transform.localPosition);
		}


		foreach(GameObject go in (List<GameObject>)values[3])
		{
			// Objects are reparented only after all their original values are recorded. Assigning
			// parent keeps the world position, so the local values change and must be restored
			// later.
			go.transform.parent = tr_new_parent;
		}
        buttonFocusEffect.SetActive(false);
		yield return GUI_2D.Instance.StartCoroutine (base.Show ());

		while(isShown && this!=null)
		{
			// The pulse coroutine is started on this component, so StopAllCoroutines in
			// PlayHideAnim stops it.
			yield return StartCoroutine(GUIAnimation.PlayPulse(go_original_objects[0].gameObject));
		}

	}

	public override IEnumerator PlayShowAnim ()
	{	
		Debug.Log("PlayShowAnim...");

        go_popup.SetActive(false);

        yield return 0;

		// Animators on the highlighted objects are switched off for the tutorial and switched back
		// on in PlayHideAnim.
		foreach(GameObject go_anim in go_original_objects)
		{
			if(go_anim!=null && go_anim.GetComponent<Animator>()!=null)
			{	
				if(go_anim.GetComponent<Animator>().enabled)
				{
					go_anim.GetComponent<Animator>().enabled = false;
				}
			}
		}

        if (_img_lock != null)
        {
            _img_lock.gameObject.SetActive(true);
        }

        // Sequence: shake for 1 s if there is a title; burst and hide the lock with a 2 s wait if
        // there is a lock; slide in the popup if there is a title; then run the focus effect on
        // the first object.
        if (_title != null)
        {
            // Not awaited; the 1 s wait below holds the sequence while the shake plays.
            GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShake(go_original_objects[0], 1f, 10f));
            yield return new WaitForSeconds(1f);
        }

        if (_img_lock != null)
        {
            GenerateChainExplosionParticle(go_original_objects[0].gameObject);
            _img_lock.gameObject.SetActive(false);
            yield return new WaitForSeconds(2f);
        }

        if (_title != null)
        {
            if (go_popup != null)
            {
                go_popup.SetActive(true);
            }
            yield return GUI_2D.Instance.StartCoroutine(GUIAnimation.PlayShowAnim_RIGHT(go_popup));
        }

        if (go_original_objects != null && go_original_objects[0] != null)
        {
            yield return GUI_2D.Instance.StartCoroutine(PlayButtonFocusEffect(go_original_objects[0].gameObject));
        }
    }


	
	public override IEnumerator PlayHideAnim ()
	{

        // Stops coroutines started on this component, including the pulse. Those started on
        // GUI_2D, such as the shake and the focus effect, keep running.
        StopAllCoroutines();

        // The burst was parented to a highlighted object, so it is destroyed before that object is
        // moved back.
        if (ps_fx_ChainExplosion != null)
        {
            Destroy(ps_fx_ChainExplosion.gameObject);
        }

        foreach (GameObject go_anim in go_original_objects)
		{
			if(go_anim!=null && go_anim.GetComponent<Animator>()!=null)
			{
				go_anim.GetComponent<Animator>().enabled = true;
			}
		}

        if (_img_lock != null)
        {
            _img_lock.gameObject.SetActive(false);
        }

        // The parent is restored before scale and position because both are local values relative
        // to the parent.
        for (int i = 0; i < tr_original_parents.Count; ++i)
		{
			go_original_objects[i].transform.parent = tr_original_parents[i];
		}
		
		for(int i=0;i<original_scales.Count;++i)
		{	
			go_original_objects[i].transform.localScale = original_scales[i];
		}

		for(int i=0;i<original_positions.Count;++i)
		{	
			go_original_objects[i].transform.localPosition = original_positions[i];
		}

        Debug.Log("MenuTutorial ondestroy");

        yield return 0;
	}

    private void GenerateChainExplosionParticle(GameObject go_parent)
    {
        // Stored in a field so PlayHideAnim can destroy it.
        ps_fx_ChainExplosion = Instantiate(p_ps_fx_ChainExplosion) as ParticleSystem;

        // With worldPositionStays set to false, the prefab's local values are kept, and the next
        // lines then set them explicitly.
        ps_fx_ChainExplosion.transform.SetParent(go_parent.transform, false);
        ps_fx_ChainExplosion.transform.localPosition = new Vector3(0f, 0f, -20f);
        ps_fx_ChainExplosion.transform.localScale = Vector3.one;
        ps_fx_ChainExplosion.transform.SetAsLastSibling();

        ps_fx_ChainExplosion.Play();
    }

    /// <summary>
    /// Shrinks an effect from screen width onto the button while fading it out, then hides it.
    /// </summary>
    public IEnumerator PlayButtonFocusEffect(GameObject button)
    {
        buttonFocusEffect.SetActive(true);
        buttonFocusEffect.transform.position = button.transform.position;
        float deltaTime = 0f;
        // Uses real time, so the effect runs at the same speed whatever Time.timeScale is.
        float lastTime = Time.realtimeSinceStartup;

        float t = 0f;
        float scaleFrom = CGame.GetScreenWidth();
        float scaleTo = 1f;

        Color colorFrom = new Color(1f, 1f, 1f, 1f);
        Color colorTo = new Color(1f, 1f, 1f, 0f);

        while (t < 1f)
        {
            deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            // Advances at twice real time, so the effect lasts about 0.5 s. At t = 0.5 the scale
            // is halfway between the screen width and 1, and the alpha is 0.5.
            t += deltaTime * 2f;

            float sc = Mathf.Lerp(scaleFrom, scaleTo, Mathf.Clamp01(t));
            buttonFocusEffect.transform.localScale = new Vector3(sc, sc, sc);
            buttonFocusEffect.GetComponent<MeshRenderer>().material.color = Color.Lerp(colorFrom, colorTo, Mathf.Clamp01(t));

            yield return 0;
        }

        buttonFocusEffect.SetActive(false);
    }

}
