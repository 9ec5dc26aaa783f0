using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved state. Every setter writes through to PlayerPrefs; the bought vehicles are
/// written by Save, since the garage changes their levels in place.
/// </summary>
public class PlayerData
{
    static PlayerData _instance;
    public static PlayerData instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PlayerData();
            }
            return _instance;
        }
    }

    public System.Action<int> onChangeGold;

    // Per session, not saved.
    public bool enterGame;
    public bool startLevel;
    public int reviveCount;

    List<VehicleInfo> _vehicles = new List<VehicleInfo>();

    PlayerData()
    {
        string xml = PlayerPrefs.GetString("Vehicles");
        if (!string.IsNullOrEmpty(xml))
        {
            _vehicles = Utils.FromXML<VehicleInfo>(xml);
        }
        if (_vehicles.Count == 0)
        {
            Buy(VehicleManager.instance.GetVehicleInfo(1));
        }
    }

    public int gold
    {
        get { return PlayerPrefs.GetInt("Gold", 0); }
        set
        {
            PlayerPrefs.SetInt("Gold", value);
            if (onChangeGold != null)
            {
                onChangeGold(value);
            }
        }
    }

    public bool newBie
    {
        get { return PlayerPrefs.GetInt("NewBie", 1) == 1; }
        set { PlayerPrefs.SetInt("NewBie", value ? 1 : 0); }
    }

    /// <summary>
    /// 1-based id of the vehicle in use.
    /// </summary>
    public int curUseVehicle
    {
        get { return PlayerPrefs.GetInt("CurUseVehicle", 1); }
        set { PlayerPrefs.SetInt("CurUseVehicle", value); }
    }

    public VehicleInfo curVehicle
    {
        get { return GetBoughtVehicle(curUseVehicle); }
    }

    public int curUnlockLevelGroup
    {
        get { return PlayerPrefs.GetInt("UnlockLevelGroup", 1); }
    }

    public float bestDistance
    {
        get { return PlayerPrefs.GetFloat("BestDistance", 0); }
        set { PlayerPrefs.SetFloat("BestDistance", value); }
    }

    public int comboWinCount
    {
        get { return PlayerPrefs.GetInt("ComboWinCount", 0); }
        set { PlayerPrefs.SetInt("ComboWinCount", value); }
    }

    public int rateFinishLevelCount
    {
        get { return PlayerPrefs.GetInt("RateFinishLevelCount", 0); }
        set { PlayerPrefs.SetInt("RateFinishLevelCount", value); }
    }

    public int rateSpanPassDays
    {
        get { return PlayerPrefs.GetInt("RateSpanPassDays", 0); }
        set { PlayerPrefs.SetInt("RateSpanPassDays", value); }
    }

    public bool trackLevelFirst
    {
        get { return PlayerPrefs.GetInt("TrackLevelFirst", 0) == 1; }
        set { PlayerPrefs.SetInt("TrackLevelFirst", value ? 1 : 0); }
    }

    public bool trackLevelTwice
    {
        get { return PlayerPrefs.GetInt("TrackLevelTwice", 0) == 1; }
        set { PlayerPrefs.SetInt("TrackLevelTwice", value ? 1 : 0); }
    }

    /// <summary>
    /// The first start ever (UTC): only the first value set is kept.
    /// </summary>
    public DateTime firstStartTime
    {
        get
        {
            string ticks = PlayerPrefs.GetString("FirstStartTime");
            return string.IsNullOrEmpty(ticks) ? DateTime.UtcNow : new DateTime(long.Parse(ticks), DateTimeKind.Utc);
        }
        set
        {
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("FirstStartTime")))
            {
                PlayerPrefs.SetString("FirstStartTime", value.Ticks.ToString());
            }
        }
    }

    /// <summary>
    /// Consecutive days of play counted by CalcContinueStartDay, 0 before its first call.
    /// </summary>
    public int continueStartDay
    {
        get { return PlayerPrefs.GetInt("ContinueStartDay", 0); }
    }

    /// <summary>
    /// Day number (days since year 1, UTC) of the last CalcContinueStartDay.
    /// </summary>
    public int lastStartDay
    {
        get { return PlayerPrefs.GetInt("LastStartDay", 0); }
    }

    /// <summary>
    /// Called at each launch: the day after the last start adds one, the same day keeps the
    /// count, any gap starts again at 1.
    /// </summary>
    public int CalcContinueStartDay()
    {
        int today = (int)(DateTime.UtcNow.Ticks / TimeSpan.TicksPerDay);
        int count = continueStartDay;
        if (today == lastStartDay + 1)
        {
            count++;
        }
        else if (today != lastStartDay || count == 0)
        {
            count = 1;
        }
        PlayerPrefs.SetInt("LastStartDay", today);
        PlayerPrefs.SetInt("ContinueStartDay", count);
        return count;
    }

    /// <summary>
    /// Opens every group up to group.
    /// </summary>
    public void UnlockLevel(int group)
    {
        if (group > curUnlockLevelGroup)
        {
            PlayerPrefs.SetInt("UnlockLevelGroup", group);
        }
    }

    /// <summary>
    /// Opened groups, and the special levels' groups, which are always open.
    /// </summary>
    public bool IsUnlock(int group)
    {
        if (group <= curUnlockLevelGroup)
        {
            return true;
        }
        LevelInfo info = LevelManager.instance.GetLevelFromGroup(group);
        return info != null && info.special;
    }

    public VehicleInfo GetBoughtVehicle(int id)
    {
        return _vehicles.Find(v => v.id == id);
    }

    /// <summary>
    /// Adds the vehicle at level 1 in each attribute; the caller pays for it.
    /// </summary>
    public void Buy(VehicleCfgInfo cfg)
    {
        if (GetBoughtVehicle(cfg.id) != null)
        {
            return;
        }
        VehicleInfo vehicle = new VehicleInfo();
        vehicle.id = cfg.id;
        vehicle.attrLevel = new int[3];
        vehicle.attr = new float[3];
        for (int i = 0; i < 3; i++)
        {
            vehicle.attrLevel[i] = 1;
            // GaragePanel's formula: start + (max - start) / 10 * level, in integers.
            vehicle.attr[i] = cfg.startAttr[i] + (cfg.maxAttr[i] - cfg.startAttr[i]) / 10 * 1;
        }
        _vehicles.Add(vehicle);
        Save();
    }

    public void Save()
    {
        PlayerPrefs.SetString("Vehicles", Utils.ToXML(_vehicles));
        PlayerPrefs.Save();
    }
}
