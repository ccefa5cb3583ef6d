// Stand-in for Unity Standard Assets' image effect base (UnityStandardAssets.ImageEffects.PostEffectsBase).
// Every effect counts as supported; a missing shader marks the effect unsupported, and ReportAutoDisable turns it off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class PostEffectsBase : MonoBehaviour
	{
		protected bool isSupported = true;

		public virtual bool CheckResources()
		{
			return isSupported;
		}

		protected bool CheckSupport(bool needDepth)
		{
			isSupported = true;
			return isSupported;
		}

		// The material m2Create if it already uses shader s, else a new one for s; null when s is missing.
		protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
		{
			if (s == null)
			{
				Debug.LogWarning("Missing shader in " + ToString());
				isSupported = false;
				return null;
			}
			if (m2Create != null && m2Create.shader == s)
				return m2Create;
			return new Material(s);
		}

		protected void ReportAutoDisable()
		{
			Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
			enabled = false;
		}
	}
}
