/*
 * Drives a ParticleSystem on the same object as a highlight, starting it only when IsPlayable and
 * not already playing, and stopping it only if playing.
 */
using UnityEngine;

public class GUI_Button_Highlight : MonoBehaviour {
	ParticleSystem		ps_highlight			= null;

	[System.NonSerialized] public bool IsPlayable = true;
	
	void	Awake () {
		ps_highlight		= GetComponent<ParticleSystem>();
	}
	
	public void	Play () {
		if(IsPlayable && ps_highlight != null && !ps_highlight.isPlaying)
			ps_highlight.Play();
	}
	
	public void	Stop () {
		if(ps_highlight != null && ps_highlight.isPlaying)
			ps_highlight.Stop();
	}
	
}
