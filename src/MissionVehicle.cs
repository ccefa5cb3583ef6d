/// <summary>
/// A vehicle handed to the player as it is, e.g. the fixed vehicle of a level or the vehicle of a
/// bundle.
/// </summary>
public class MissionVehicle
{
	public eVehicle VehicleId;
	public VehicleSaveData SaveData;

	public MissionVehicle(eVehicle vehicleId, VehicleSaveData saveData)
	{
		VehicleId = vehicleId;
		SaveData = saveData;
	}
}
