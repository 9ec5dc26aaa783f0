/// <summary>
/// A row of Cfg/VehicleLevelUp: the gold each attribute of vehicleId costs to reach level.
/// </summary>
public class VehicleLevelUpInfo
{
    public int vehicleId;
    public int level;
    public int[] consumeGold;
}
