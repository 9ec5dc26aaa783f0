using System.Collections.Generic;

public enum VehicleAttr
{
    Speed,
    Accelerate,
    Handling,
}

/// <summary>
/// The vehicle and upgrade tables.
/// </summary>
public class VehicleManager
{
    static VehicleManager _instance;
    public static VehicleManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VehicleManager();
            }
            return _instance;
        }
    }

    List<VehicleCfgInfo> _vehicles = Utils.LoadXML<VehicleCfgInfo>("Cfg/Vehicle");
    List<VehicleLevelUpInfo> _levelUps = Utils.LoadXML<VehicleLevelUpInfo>("Cfg/VehicleLevelUp");

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public VehicleCfgInfo GetVehicleInfo(int id)
    {
        return _vehicles.Find(v => v.id == id);
    }

    /// <summary>
    /// The cost of reaching level; null past the last level.
    /// </summary>
    public VehicleLevelUpInfo GetLevelUpInfo(int vehicleId, int level)
    {
        return _levelUps.Find(v => v.vehicleId == vehicleId && v.level == level);
    }

    /// <summary>
    /// True when some attribute of the vehicle in use has a next level the player's gold covers.
    /// </summary>
    public bool canLevelUpCurVehicle
    {
        get
        {
            VehicleInfo vehicle = PlayerData.instance.curVehicle;
            for (int i = 0; i < vehicle.attrLevel.Length; i++)
            {
                VehicleLevelUpInfo info = GetLevelUpInfo(vehicle.id, vehicle.attrLevel[i] + 1);
                if (info != null && info.consumeGold[i] <= PlayerData.instance.gold)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
