/*
 * Stores a vehicle's armor and fuel upgrade levels and two lists of part types, and converts them
 * to and from a Hashtable under the keys "aL", "fL", "pL" and "oL". ToHashtable writes every
 * number as a string and the Hashtable constructor parses those strings back with int.Parse, so
 * its output can be read back in. Both non-default constructors end by clamping the levels against
 * the vehicle's upgrade tables, while the parameterless constructor and Stock skip that step.
 */
using System.Collections;
using System.Collections.Generic;

public class VehicleSaveData
{
    public int armorLevel;
    public int fuelLevel;
    public List<ePartType> partList;
    public List<ePartType> ownedPartList;

    public VehicleSaveData()
    {
    }

    /// <summary>
    /// A missing "aL" or "fL" key gives level 0, but a value that is not an integer string makes
    /// int.Parse throw. "pL" and "oL" must be an ArrayList or absent, because any other type makes
    /// the cast throw. Each entry is parsed to an int and cast to ePartType with no range check.
    /// </summary>
    public VehicleSaveData(eVehicle vID, Hashtable data)
    {
        if (data["aL"] != null)
        {
            this.armorLevel = int.Parse(data["aL"].ToString());
        }
        else
        {
            this.armorLevel = 0;
        }
        if (data["fL"] != null)
        {
            this.fuelLevel = int.Parse(data["fL"].ToString());
        }
        else
        {
            this.fuelLevel = 0;
        }
        this.partList = new List<ePartType>();
        ArrayList savedParts = (ArrayList) data["pL"];
        if (savedParts != null)
        {
            foreach (object entry in savedParts)
            {
                this.partList.Add((ePartType) int.Parse(entry.ToString()));
            }
        }
        this.ownedPartList = new List<ePartType>();
        ArrayList savedOwnedParts = (ArrayList) data["oL"];
        if (savedOwnedParts != null)
        {
            foreach (object entry in savedOwnedParts)
            {
                this.ownedPartList.Add((ePartType) int.Parse(entry.ToString()));
            }
        }
        this.CheckValues(vID);
    }

    /// <summary>
    /// Both lists are copies built from the one partlist. Every installed part therefore starts out
    /// owned, and later edits never touch the caller's list.
    /// </summary>
    public VehicleSaveData(eVehicle vID, int fl, int arl, List<ePartType> partlist)
    {
        this.armorLevel = arl;
        this.fuelLevel = fl;
        this.partList = new List<ePartType>(partlist);
        this.ownedPartList = new List<ePartType>(partlist);
        this.CheckValues(vID);
    }

    /// <summary>
    /// Only levels that are too high are clamped: a level at or above the table's Count becomes
    /// Count - 1. For example, armorLevel 7 with five armor values becomes 4. Negative levels are
    /// left as they are. When no vehicle data is returned, nothing changes.
    /// </summary>
    private void CheckValues(eVehicle vID)
    {
        VehicleDatas vehicleDatas = VehicleDatas.GetVehicleDatas(vID);
        if (vehicleDatas != null)
        {
            if (this.armorLevel >= vehicleDatas.armorUpgradeValues.Count)
            {
                this.armorLevel = vehicleDatas.armorUpgradeValues.Count - 1;
            }
            if (this.fuelLevel >= vehicleDatas.fuelUpgradeValues.Count)
            {
                this.fuelLevel = vehicleDatas.fuelUpgradeValues.Count - 1;
            }
        }
    }

    /// <summary>
    /// Any parameter other than armor and fuel returns 0.
    /// </summary>
    public int GetVehicleParameterValue(eVehicleParameters p)
    {
        switch (p)
        {
            case eVehicleParameters.armor:
                return this.armorLevel;

            case eVehicleParameters.fuel:
                return this.fuelLevel;
        }
        return 0;
    }

    /// <summary>
    /// Part types are stored as the strings of their int values, which matches the int.Parse and
    /// cast in the Hashtable constructor.
    /// </summary>
    public Hashtable ToHashtable()
    {
        Hashtable hashtable = new Hashtable();
        hashtable.Add("aL", this.armorLevel.ToString());
        hashtable.Add("fL", this.fuelLevel.ToString());
        ArrayList partValues = new ArrayList();
        foreach (ePartType type in this.partList)
        {
            partValues.Add(((int) type).ToString());
        }
        hashtable.Add("pL", partValues);
        ArrayList ownedPartValues = new ArrayList();
        foreach (ePartType type in this.ownedPartList)
        {
            ownedPartValues.Add(((int) type).ToString());
        }
        hashtable.Add("oL", ownedPartValues);
        return hashtable;
    }

    /// <summary>
    /// Each part is prefixed with ", ", so the first entry also follows its label with a comma.
    /// </summary>
    public override string ToString()
    {
        string str = string.Empty;
        str = str + "VehicleSaveData: [armorLevel = " + this.armorLevel + ", fuelLevel = " + this.fuelLevel + ", ]";
        str = str + "[partlist: ";
        foreach (ePartType type in this.partList)
        {
            str = str + ", " + type.ToString();
        }
        str = str + "]";
        str = str + "[ownedpartlist: ";
        foreach (ePartType type in this.ownedPartList)
        {
            str = str + ", " + type.ToString();
        }
        return (str + "]");
    }

    /// <summary>
    /// Each get builds a new instance, so callers can change it without affecting anyone else. It
    /// uses the parameterless constructor, so CheckValues does not run.
    /// </summary>
    public static VehicleSaveData Stock
    {
        get
        {
            return new VehicleSaveData { armorLevel = 0, fuelLevel = 0, partList = new List<ePartType>(), ownedPartList = new List<ePartType>() };
        }
    }
}
