/// <summary>
/// A vehicle row of Cfg/Vehicle: name is a text id, gold the price, attr 0 the speed in km/h.
/// </summary>
public class VehicleCfgInfo
{
    public int id;
    public int name;
    public int gold;
    public int[] startAttr;
    public int[] maxAttr;
}
