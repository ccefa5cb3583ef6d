// Stand-in for the Chromatica colour grading package's base component (ChromaticaBase, global namespace).
// Nothing is drawn, so it has no grading of its own; ChromaticaVolume builds on its OnEnable.
using UnityEngine;

public class ChromaticaBase : MonoBehaviour
{
	protected virtual void OnEnable() { }
}
