using UnityEngine;

[ExecuteInEditMode]
public class TestCarShadow : MonoBehaviour 
{
	public float CarShadowLightAngle;
	
	// Update is called once per frame
	void Update () 
	{
		// The property name must match the one the car-shadow shader reads; runs in edit mode too.
		Shader.SetGlobalFloat("_CarShadowLightAngle", CarShadowLightAngle);
	}
}
