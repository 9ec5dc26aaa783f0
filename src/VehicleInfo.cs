/// <summary>
/// A bought vehicle: its level and value per attribute (attr[0] is the speed in km/h).
/// </summary>
public class VehicleInfo
{
    public int id;
    public int[] attrLevel;
    public float[] attr;
}
