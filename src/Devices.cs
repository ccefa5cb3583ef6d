using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Benchmark table of known device models; QualitySetting picks the automatic quality from a
/// model's average points.
/// </summary>
public class Devices : MonoBehaviour
{
	public List<Device> devices = new List<Device>();

	/// <summary>
	/// Returns null for a model that is not listed.
	/// </summary>
	public Device FindDeviceByName(string model)
	{
		return devices.Find(d => d.name == model);
	}
}

[System.Serializable]
public class Device
{
	public string name;
	public float avgPoint;
}
