/*
 * Whenever it is enabled, including in the editor, it runs the base setup and turns its required
 * box collider into a trigger.
 */
using UnityEngine;
using ChromaticaEnums;

[RequireComponent (typeof (BoxCollider))]
[ExecuteInEditMode]
[AddComponentMenu("")]
public class ChromaticaVolume : ChromaticaBase {

	protected BoxCollider m_BoxCollider;
	public float TransitionTime = 1.0f;

    protected override void OnEnable()
	{
		base.OnEnable ();

		m_BoxCollider = GetComponent<BoxCollider> ();
		m_BoxCollider.isTrigger = true;
	}
}
