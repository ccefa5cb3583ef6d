/*
 * Keeps a static registry of live QualitySetting components: each one registers in Awake, applies
 * User.Quality in Start and leaves in OnDestroy. Set pushes a quality to every registered
 * component, maps it to a Unity quality level, and then re-initialises the first Paint part found,
 * but only when a vehicle exists. Get maps the current level back. GetAutomaticQuality picks a
 * level from a device's benchmark score.
 */
using System.Collections.Generic;
using UnityEngine;

public class QualitySetting : MonoBehaviour
{
	protected static List<QualitySetting> objects = new List<QualitySetting>();

	private void Awake()
	{
		objects.Add(this);
	}

	private void Start()
	{
		SetQuality(User.Quality);
	}

	private void OnDestroy()
	{
		if (objects.Contains(this))
		{
			objects.Remove(this);
		}
	}

	/// <summary>
	/// The base does nothing; subclasses override it to apply their own changes for the given
	/// level.
	/// </summary>
	public virtual void SetQuality(eQuality quality)
	{
	}

	public static void Set(eQuality quality)
	{
		Logger.Log("SetQuality:" + quality);
		foreach (QualitySetting setting in objects)
		{
			setting.SetQuality(quality);
		}
		switch (quality)
		{
		case eQuality.max:
			QualitySettings.SetQualityLevel(4, true);
			break;
		case eQuality.ultra:
			// On low-memory devices, the level is switched without expensive changes. Texture size
			// is then halved through masterTextureLimit 1 instead of a full switch.
			if (Benchmark.IsLowMemory())
			{
				QualitySettings.SetQualityLevel(3, false);
				QualitySettings.masterTextureLimit = 1;
			}
			else
			{
				QualitySettings.SetQualityLevel(3, true);
			}
			break;
		case eQuality.high:
			QualitySettings.SetQualityLevel(2, true);
			break;
		case eQuality.medium:
			QualitySettings.SetQualityLevel(1, true);
			break;
		case eQuality.low:
			QualitySettings.SetQualityLevel(0, true);
			break;
		}
		Part[] parts = Object.FindObjectsOfType<Part>();
		Vehicle vehicle = Object.FindObjectOfType<Vehicle>();
		if (parts == null || parts.Length == 0 || !(vehicle != null))
		{
			return;
		}
		for (int j = 0; j < parts.Length; j++)
		{
			if (parts[j].partPlacement == ePartPlacement.Paint)
			{
				parts[j].Init(vehicle, 0, false);
				break;
			}
		}
	}

	public static eQuality Get()
	{
		switch (QualitySettings.GetQualityLevel())
		{
		case 0:
			return eQuality.low;
		case 1:
			return eQuality.medium;
		case 2:
			return eQuality.high;
		case 3:
			return eQuality.ultra;
		case 4:
			return eQuality.max;
		default:
			// Levels outside 0 to 4 fall back to GetAutomaticQuality(null), which returns high.
			return GetAutomaticQuality(null);
		}
	}

	public static eQuality GetAutomaticQuality(Devices devices)
	{
		if (devices == null)
		{
			return eQuality.high;
		}
		Device device = devices.FindDeviceByName(SystemInfo.deviceModel);
		if (device == null)
		{
			return eQuality.high;
		}
		if (device.avgPoint > 150f)
		{
			return eQuality.ultra;
		}
		// The thresholds are strict. A score of exactly 150 gives high, 100 gives medium, and 70
		// gives low.
		return (!(device.avgPoint > 100f)) ? ((!(device.avgPoint > 70f)) ? eQuality.low : eQuality.medium) : eQuality.high;
	}
}
