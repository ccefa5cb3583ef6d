/*
 * Plain holder for one vehicle part's type, requirement, timer and ability value; isAvailable
 * starts true.
 */
using UnityEngine;

public class PartDatas
{
	public eVehicle vehicleID;
	public ePartType partType;
	public ItemRequirement Requirement;
	public int timer;
	public eVehicleAbilities ability;
	public float abilityValue;
    public bool isAvailable = true;
}
