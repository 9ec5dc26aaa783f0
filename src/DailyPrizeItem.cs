/// <summary>
/// A day of Cfg/DailyPrize: title is a text id.
/// </summary>
public class DailyPrizeItem
{
    public int id;
    public int title;
    public int gold;
}
