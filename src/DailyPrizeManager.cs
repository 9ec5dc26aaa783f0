using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Seven daily prizes, one a day over consecutive days of play: day n of the streak offers the
/// prize at (n - 1) % 7. Taken prizes are kept per seven-day cycle of the streak.
/// </summary>
public class DailyPrizeManager
{
    static DailyPrizeManager _instance;
    public static DailyPrizeManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DailyPrizeManager();
            }
            return _instance;
        }
    }

    public System.Action onGetPrize;

    public List<DailyPrizeItem> dailyPrizeList = Utils.LoadXML<DailyPrizeItem>("Cfg/DailyPrize");

    /// <summary>
    /// Index of today's prize, -1 before the days were counted.
    /// </summary>
    int todayIndex
    {
        get
        {
            int day = PlayerData.instance.continueStartDay;
            return day > 0 ? (day - 1) % dailyPrizeList.Count : -1;
        }
    }

    /// <summary>
    /// Day number the current seven-day cycle started on.
    /// </summary>
    int cycleStartDay
    {
        get { return PlayerData.instance.lastStartDay - todayIndex; }
    }

    bool IsTaken(int index)
    {
        return PlayerPrefs.GetInt("DailyCycle", 0) == cycleStartDay
            && (PlayerPrefs.GetInt("DailyTaken", 0) & (1 << index)) != 0;
    }

    /// <summary>
    /// 0 taken, 1 can take today, 2 not available (a later or missed day).
    /// </summary>
    public int CanTakeDailyPrize(int id)
    {
        int index = dailyPrizeList.FindIndex(p => p.id == id);
        if (index < 0 || todayIndex < 0)
        {
            return 2;
        }
        if (IsTaken(index))
        {
            return 0;
        }
        return index == todayIndex ? 1 : 2;
    }

    /// <summary>
    /// Records today's prize as taken; the caller pays its gold.
    /// </summary>
    public void TakeDailyPrize(int id)
    {
        if (CanTakeDailyPrize(id) != 1)
        {
            return;
        }
        int taken = PlayerPrefs.GetInt("DailyCycle", 0) == cycleStartDay ? PlayerPrefs.GetInt("DailyTaken", 0) : 0;
        PlayerPrefs.SetInt("DailyCycle", cycleStartDay);
        PlayerPrefs.SetInt("DailyTaken", taken | (1 << todayIndex));
        if (onGetPrize != null)
        {
            onGetPrize();
        }
    }

    /// <summary>
    /// 0 no prize, 1 today's prize to take, 2 taken today.
    /// </summary>
    public int haveDailyPrize
    {
        get
        {
            if (todayIndex < 0)
            {
                return 0;
            }
            return IsTaken(todayIndex) ? 2 : 1;
        }
    }
}
