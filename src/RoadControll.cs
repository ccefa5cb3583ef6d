/*
 * Sends a direction vector to the global shader property _QOffset and turns the skybox. Setting
 * Direction stores the vector and applies it, and level id 0 forces it to zero. Awake caches the
 * property id, so it must run before any direction is set.
 */
using UnityEngine;

public class RoadControll : MonoBehaviour
{
	public static RoadControll Instance;

	private Vector4 dir;

	public float defaultRot;

	private int propId;

	public Vector4 Direction
	{
		get
		{
			return dir;
		}
		set
		{
			dir = value;
			SetDirection(dir);
		}
	}

	private void Awake()
	{
		Instance = this;
		propId = Shader.PropertyToID("_QOffset");
	}

	public void ResetDirection()
	{
		SetDirection(new Vector4(0f, 0f, 0f));
	}

	private void SetDirection(Vector4 dir)
	{
		if (CGame.ActualLevelId == 0)
		{
			dir = new Vector4(0f, 0f, 0f);
		}
		Shader.SetGlobalVector(propId, dir);
		if (GameLogic.Instance != null && GameLogic.Instance.vehicle != null)
		{
			// The rotation accumulates on each call, scaled by dir.x and the vehicle's current
			// speed, so the skybox keeps turning while dir.x is nonzero.
			defaultRot += dir.x * Time.deltaTime * GameLogic.Instance.vehicle.vehiclePhysics.currentSpeed * 0.01f;
		}
		if (RenderSettings.skybox != null)
		{
			RenderSettings.skybox.SetFloat("_Rotation", defaultRot);
		}
	}
}
