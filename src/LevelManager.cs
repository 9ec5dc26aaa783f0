/*
 * Runs one race level from scene load to result. Awake loads the common and special level tables
 * into one list. LoadLevel sets the current level and loads its scene, and the sceneLoaded hook
 * then spawns the player vehicle, camera, UI and vehicle manager prefabs and starts a one-second
 * countdown. When the countdown ends the state becomes Running. From then on Update drains the
 * timer and calls CheckLevel each frame, which tests the vehicle's z position, speed or overtake
 * count against the level type's goal and ends in OnLevelPass or OnLevelFail. Levels sharing a
 * group form a chain of sub-levels with consecutive ids.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 关卡管理
/// 关卡完成标准：
/// 时间关卡-> 完成指定距离
/// 超车关卡-> 超过指定车辆
/// 限速关卡-> 指定距离范围内保持不低于规定速度k秒
/// 子关（疯狂节奏）-> 完成指定距离即为过关
/// </summary>
public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Raised by the curLevel setter each time it runs, so subscribers also hear about every
    /// sub-level advance inside CheckLevel, not only about new scene loads.
    /// </summary>
    public System.Action<LevelInfo> onChangeLevel;

    /// <summary>
    /// Set by the first Awake only; any later LevelManager leaves it untouched and loads no tables.
    /// </summary>
    static LevelManager _instance;
    public static LevelManager instance
    {
        get
        {
            return _instance;
        }
    }

    public int testLevelId = 1;

    List<LevelInfo> _levelInfos = new List<LevelInfo>();
    /// <summary>
    /// Cumulative end point of each sub-level in the current group, as a fraction of the group's
    /// total distance. GetSubLevelInfo fills it and the HUD progress bar receives it.
    /// </summary>
    List<float> _stages = new List<float>();
    /// <summary>
    /// Sum of all sub-level distances in the current group; the Sub and Gold cursor divides by it.
    /// </summary>
    private int _totalDistance = 0;
    /// <summary>
    /// The z position where the current sub-level ends. It grows by the next sub-level's distance
    /// on each advance, e.g. 1000 then 2500 for sub-levels of 1000 and 1500.
    /// </summary>
    private float _subDistance = 0;
    /// <summary>
    /// Value shown by CountDown; it goes 3, 2, 1, 0, and -1 ends the countdown.
    /// </summary>
    private int _countDownTime = 3;
    private bool _showStartLevelInterst;
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            // Common levels come first, and GetLevelFromId and GetLevelFromGroup return the first
            // match in list order, so a common entry wins over a special one with the same id or
            // group.
            _levelInfos = Utils.LoadXML<LevelInfo>("Cfg/CommonLevel");
            List<LevelInfo> temp = Utils.LoadXML<LevelInfo>("Cfg/SpecailLevel");
            _levelInfos.AddRange(temp);

            // Only the instance that wins the singleton check subscribes, so level setup runs once
            // per scene load.
            SceneManager.sceneLoaded += SceneManager_sceneLoaded;
        }
    }

    private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("levelName:" + scene.name);
        string levelName = scene.name.ToLower();
        // Menu scenes get no level setup; the name is lower-cased first so the check ignores case.
        if (levelName.Equals("entry") || levelName.Equals("garage"))
        {
            return;
        }
        OnEnterLevel();
    }

    #region Level Time
    /// <summary>
    /// 开启关卡时间
    /// </summary>
    private float _time;
    /// <summary>
    /// 速度计时
    /// </summary>
    private float _speedTime;
    /// <summary>
    /// 已到达速度
    /// </summary>
    private bool _rearchSpeed;
    #endregion

    #region Sub Info
    private LevelInfo _nextSect;
    /// <summary>
    /// Index of the active sub-level in the group. Each "index &lt; count - 1" test means another
    /// sub-level still follows.
    /// </summary>
    private int _subLevelIndex = 0;
    private int _subLevelCount = 0;
    #endregion

    #region OverTake
    /// <summary>
    /// Cars passed so far. OverTake raises it and only the Overtake goal reads it.
    /// </summary>
    int _overTake = 0;
    #endregion


    public float subDistance
    {
        get { return _subDistance; }
    }

    /// <summary>
    /// Builds the scene's runtime objects from Resources prefabs and resets all per-run state
    /// before the countdown starts.
    /// </summary>
    void OnEnterLevel()
    {
        Debug.Log("进入关卡");
        PlayerData.instance.startLevel = true;
        ShowLoading(false);
        
        //创建小车
        GameObject vehicle = Resources.Load("Model/Vehicle/motor"+PlayerData.instance.curUseVehicle) as GameObject;
        GameObject.Instantiate(vehicle);

        GameObject mainCamera = Resources.Load("Main Camera") as GameObject;
        GameObject.Instantiate(mainCamera);

        GameObject canvas = Resources.Load("UI/Canvas") as GameObject;
        GameObject.Instantiate(canvas);

        GameObject vehicleManager = Resources.Load("VehicleManager") as GameObject;
        GameObject.Instantiate(vehicleManager);

        // Finished keeps Update idle during the countdown; CountDown switches to Running when the
        // countdown ends.
        GameStateManager.state = GameState.Finished;

        //首关
        _totalDistance = curLevel.distance;
        _subDistance = curLevel.distance;
        _subLevelIndex = 0;
        _subLevelCount = 0;
        _overTake = 0;

        // Overwrites the time the curLevel setter added in LoadLevel, so each run starts with
        // exactly the level's passTime.
        _time = curLevel.passTime;
        _gold = 0;
        _countDownTime = 3;
        _rearchSpeed = false;
        _speedTime = 0;
        PlayerData.instance.reviveCount = 0;

        // Replaces the distance set above with the whole group's sum and fills _stages and
        // _subLevelCount. _subLevelCount must be set here, before the _nextSect test below.
        _totalDistance = GetSubLevelInfo(curLevel.group, _stages, out _subLevelCount);
        if (_subLevelIndex < _subLevelCount - 1)
        {
            _nextSect = GetLevelFromId(_curLevel.id + 1);
        }
        // Both branches start the same countdown; tutorial handling happens later, in CountDown.
        if (PlayerData.instance.newBie)
        {
            StartNewBie();
        }
        else
        {
            InvokeRepeating("CountDown", 0, 1);
        }
    }

    void StartNewBie()
    {
        InvokeRepeating("CountDown", 0, 1);
    }

    /// <summary>
    /// InvokeRepeating calls this once a second, starting at once. The calls show 3, 2 and 1, then
    /// 0 with the start sound. At -1 ShowCountDown hides the image, the HUD appears and play
    /// begins.
    /// </summary>
    void CountDown()
    {
        ShowCountDown(_countDownTime);
        if (_countDownTime == 0)
        {
            SoundManger.instance.PlayStartSound();
        }
        if (_countDownTime < 0)
        {
            CancelInvoke("CountDown");
            GameObject gameHud = UIManager.instance.hud.gameObject;
            gameHud.SetActive(true);
            // Starts play. It runs either directly or from the tutorial window when that window
            // ends.
            System.Action feedEndAction = () =>
            {
                GameStateManager.state = GameState.Running;
                LevelType type = curLevel.levelType;
                if (!curLevel.special)
                {
                    UIManager.instance.hud.ShowQuestTip();
                }
                else
                {
                    UIManager.instance.hud.ShowProgressPanel();
                }

                UIManager.instance.hud.ShowExtraInfo(false, string.Empty, string.Empty);
                if (_subLevelIndex < _subLevelCount - 1)
                {
                    _nextSect = GetLevelFromId(_curLevel.id + 1);
                }
                UIManager.instance.hud.InitProgress(true, _stages);
                UIManager.instance.hud.ShowLevelInfo(!curLevel.special, curLevel.group);
                //特殊关卡
                switch (type)
                {
                    case LevelType.Endless:
                        // Endless levels have no progress bar. The distance readout moves to the
                        // spot of the hidden remaining-time readout, and the best distance appears
                        // only once a value above zero is stored.
                        UIManager.instance.hud.InitProgress(false, null);
                        RectTransform r0 = UIManager.instance.hud.remainTimeGO.GetComponent<RectTransform>();
                        RectTransform r1 = UIManager.instance.hud.distanceGO.GetComponent<RectTransform>();
                        r1.anchoredPosition = r0.anchoredPosition;
                        UIManager.instance.hud.ShowRemainTime(false, _time);
                        float bestDistance = PlayerData.instance.bestDistance;
                        if (bestDistance > 0)
                        {
                            UIManager.instance.hud.ShowBestDistance(true, bestDistance);
                        }
                        break;
                    case LevelType.Overtake:
                        UIManager.instance.hud.InitProgress(false, null);
                        break;
                    default:
                        UIManager.instance.hud.InitProgress(true, null);
                        break;

                }
                if (type == LevelType.Gold)
                {
                    UIManager.instance.hud.goldGO.SetActive(true);
                    UIManager.instance.hud.txtGold.text = goldCollection + string.Empty;
                }
            };
            // In tutorial mode the state becomes NewBie and the tutorial window runs feedEndAction
            // through onEnd; the return skips the decrement below.
            if (PlayerData.instance.newBie)
            {
                GameObject newBieGO = GameObject.Find("Global/Window/NewBie_UI");
                newBieGO.SetActive(true);
                GameStateManager.state = GameState.NewBie;
                UINewBie newBie = newBieGO.GetComponent<UINewBie>();
                newBie.onEnd = feedEndAction;
                return;
            }
            else
            {
                feedEndAction.Invoke();
            }
        }
        _countDownTime--;
    }

    public float time
    {
        get { return _time; }
        set { _time = value; }
    }



    void Update()
    {
        if (GameStateManager.state != GameState.Running)
        {
            return;
        }
        if(curLevel == null)
        {
            return;
        }
        // The timer runs only while Running and clamps at zero. The countdown sound is on while
        // the truncated seconds left are 10 or fewer, e.g. 10.9 truncates to 10 and turns it on.
        if (_time > 0)
        {
            _time -= Time.deltaTime;
            SoundManger.instance.PlayCountDownSound((int)_time <= 10);
        }
        else
        {
            _time = 0;
            SoundManger.instance.PlayCountDownSound(false);
        }
        CheckLevel();
    }

    public LevelInfo nextSect
    {
        get { return _nextSect; }
    }

    

    /// <summary>
    /// Checks the current level type's goal each frame from the vehicle's z position in metres; z /
    /// 1000 is shown as kilometres.
    /// </summary>
    void CheckLevel()
    {
        LevelType type = curLevel.levelType;
        if (BikeControlEx.instance == null)
        {
            return;
        }
        float z = BikeControlEx.instance.position.z;
        UIManager.instance.hud.ShowDistance(true, z / 1000);


        if (type != LevelType.Endless)
        {
            UIManager.instance.hud.ShowRemainTime(true, _time);
        }
        // The sub-level advance runs before the goal checks, so on the frame a non-final sub-level
        // ends, _subDistance already points at the next end. It relies on the group's sub-levels
        // having consecutive ids. Setting curLevel adds the new sub-level's passTime to _time.
        if (z >= _subDistance)
        {
            if (_subLevelIndex < _subLevelCount - 1)
            {
                _subLevelIndex++;
                curLevel = GetLevelFromId(_curLevel.id + 1);
                _subDistance += curLevel.distance;
                UIManager.instance.hud.RefreshFlag(_subLevelIndex);

            }
        }
        string tip = string.Empty;
        // Default quest text; the types that have their own text replace it below.
        UIManager.instance.hud.txtQuestTip.text = Language.instance.GetText(41);
        // A speed of 90 km/h or more turns on the wind effect.
        if (BikeControlEx.instance.speedKmh >= 90)
        {
            UIManager.instance.hud.ShowWind(true);
        }
        else
        {
            UIManager.instance.hud.ShowWind(false);
        }

        switch (type)
        {
            // LimitTime: reach curLevel.distance before the timer hits zero. The distance is shown
            // in kilometres rounded to two places, e.g. 1234 m as 1.23.
            case LevelType.LimitTime:
                {
                    UIManager.instance.hud.txtQuestTip.text = string.Format(Language.instance.GetText(42),
                        curLevel.passTime, Math.Round(curLevel.distance / 1000f, 2));
                    UIManager.instance.hud.UpdateCursor(z / curLevel.distance);
                    //判断是否时间到
                    if (_time <= 0)
                    {
                        if (z < curLevel.distance)
                        {
                            OnLevelFail();
                        }
                    }
                    else if (z >= curLevel.distance)
                    {
                        OnLevelPass();
                    }
                }
                break;
            // LimitSpeed: param1 is the speed in km/h to beat and param2 the seconds to hold it.
            // Time above param1 adds up only before the distance is reached. Dropping to param1 or
            // below resets it to zero until the goal is met; after that _rearchSpeed stays true.
            // E.g. with param2 at 3, 2.5 s fast, then a dip, starts the count again from 0.
            case LevelType.LimitSpeed:
                {
                    tip = string.Format(Language.instance.GetText(44), curLevel.param1, curLevel.param2);
                    UIManager.instance.hud.txtQuestTip.text = tip;
                    float speed = BikeControlEx.instance.speedKmh;

                    if (z < curLevel.distance)
                    {
                        if (speed > curLevel.param1)
                        {
                            _speedTime = _speedTime + Time.deltaTime;
                            if (_speedTime >= curLevel.param2)
                            {
                                _rearchSpeed = true;
                            }
                        }
                        else
                        {
                            if (!_rearchSpeed)
                            {
                                _speedTime = 0f;
                            }
                        }
                    }
                    UIManager.instance.hud.UpdateCursor(z / curLevel.distance);
                    UIManager.instance.hud.ShowSpeedTime(true, _speedTime, _rearchSpeed);

                    // Running out of time fails even if the speed goal was met. Reaching the
                    // distance passes only if the goal was met.
                    if (_time <= 0)
                    {
                        OnLevelFail();
                    }
                    else
                    {
                        if (z >= curLevel.distance)
                        {
                            if (_rearchSpeed)
                            {
                                OnLevelPass();
                            }
                            else
                            {
                                OnLevelFail();
                            }
                        }
                    }
                }
                break;
            // Sub and Gold: cross the end of the last sub-level before time runs out. The cursor
            // shows progress over the whole group.
            case LevelType.Sub:
            case LevelType.Gold:
                {
                    UIManager.instance.hud.UpdateCursor(z / _totalDistance);

                    if (_time <= 0)
                    {
                        if (z < _subDistance)
                        {
                            OnLevelFail();
                        }
                    }
                    else
                    {
                        if (z >= _subDistance)
                        {
                            // Passes only on the last sub-level; the advance above already used up
                            // the earlier ends.
                            if (_subLevelIndex >= _subLevelCount - 1)
                            {
                                OnLevelPass();
                            }
                        }
                    }
                }
                break;
            // Overtake: pass param1 cars before time runs out. The HUD shows how many remain, e.g.
            // param1 of 5 with 3 passed shows 2.
            case LevelType.Overtake:
                {
                    tip = string.Format(Language.instance.GetText(46), curLevel.passTime, curLevel.param1);
                    UIManager.instance.hud.txtQuestTip.text = tip;
                    UIManager.instance.hud.UpdateCursor(z / _curLevel.distance);
                    UIManager.instance.hud.ShowExtraInfo(true, "EXCEED:", (_curLevel.param1 - _overTake).ToString());
                    if (_time <= 0)
                    {
                        OnLevelFail();
                    }
                    else
                    {
                        if (_overTake >= _curLevel.param1)
                        {
                            OnLevelPass();
                        }
                    }
                    break;
                }
            default:
                break;

        }
    }

    public int totalDistance
    {
        // Only Sub levels report the group total; other types report the current level's distance.
        get { return (curLevel.levelType == LevelType.Sub) ? _totalDistance : curLevel.distance; }
    }

    /// <summary>
    /// Resets the win streak, which OnLevelPass raises.
    /// </summary>
    void OnLevelFail()
    {
        SoundManger.instance.PlayCountDownSound(false);
        GameStateManager.state = GameState.Finished;
        UIManager.instance.hud.GameOver(false);
        PlayerData.instance.comboWinCount = 0;

    }

    void OnLevelPass()
    {
        SoundManger.instance.PlayCountDownSound(false);
        PlayerData.instance.comboWinCount++;
        GameStateManager.state = GameState.Finished;
        // Gold levels pay the collected coin count; other levels pay their prize.
        int gold = curLevel.levelType == LevelType.Gold ? goldCollection : curLevel.prize;
        UIManager.instance.hud.settlement.Show(true, gold, BikeControlEx.instance.posZ / 1000);
        // Unlocks the group after the one just passed.
        PlayerData.instance.UnlockLevel(curLevel.group + 1);
    }

    /// <summary>
    /// 获取单元关卡
    /// </summary>
    /// <param name="groupIndex"></param>
    /// <returns></returns>
    public List<LevelInfo> GetGroupLevels(int groupIndex)
    {
        // Collects the first level of each of the ten groups after groupIndex, e.g. groupIndex 0
        // gives groups 1 to 10. Groups with no level are skipped, so the list can hold fewer than
        // ten.
        List<LevelInfo> result = new List<LevelInfo>();
        for (int i = groupIndex; i < groupIndex + 10; i++)
        {
            LevelInfo info = GetLevelFromGroup(i + 1);
            if (info != null)
            {
                result.Add(info);
            }
        }
        return result;
    }

    public LevelInfo GetLevelFromId(int id)
    {
        for (int i = 0; i < _levelInfos.Count; i++)
        {
            if (_levelInfos[i].id == id)
            {
                return _levelInfos[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Sums the distances of the group's levels, then writes each level's cumulative end as a
    /// fraction of that sum. E.g. 1000, 2000 and 1000 return 4000 with stages 0.25, 0.75 and 1. An
    /// empty group returns 0, a count of 0 and no stages.
    /// </summary>
    public int GetSubLevelInfo(int group, List<float> stages, out int levelCount)
    {
        List<LevelInfo> subLevels = GetLevelsFromGroup(group);
        levelCount = subLevels.Count;
        int distance = 0;
        for (int i = 0; i < subLevels.Count; i++)
        {
            distance += subLevels[i].distance;
        }
        stages.Clear();
        float len = 0;
        for (int i = 0; i < subLevels.Count; i++)
        {
            len += subLevels[i].distance;
            stages.Add(len / distance);
        }
        return distance;
    }

    /// <summary>
    /// Returns the first level in list order that has this group, which serves as the group's entry
    /// level; null if there is none.
    /// </summary>
    public LevelInfo GetLevelFromGroup(int group)
    {
        for (int i = 0; i < _levelInfos.Count; i++)
        {
            if (_levelInfos[i].group == group)
            {
                return _levelInfos[i];
            }
        }

        return null;
    }


    public List<LevelInfo> GetLevelsFromGroup(int group)
    {
        List<LevelInfo> result = new List<LevelInfo>();
        for (int i = 0; i < _levelInfos.Count; i++)
        {
            if (_levelInfos[i].group == group)
            {
                result.Add(_levelInfos[i]);
            }
        }
        return result;
    }


    /// <summary>
    /// The setter adds the new level's passTime to the remaining time instead of replacing it, so
    /// sub-level advances extend the clock. It dereferences value, so null must not be assigned.
    /// </summary>
    public LevelInfo curLevel
    {
        get { return _curLevel; }
        set
        {
            _curLevel = value;
            _time += _curLevel.passTime;
            if (_subLevelIndex < _subLevelCount - 1)
            {
                _nextSect = GetLevelFromId(_curLevel.id + 1);
            }
            if (onChangeLevel != null)
            {
                onChangeLevel(value);
            }
        }
    }

    LevelInfo _curLevel;
    AsyncOperation _loadOperation;

    /// <summary>
    /// Loads the first level of the next group. Does nothing without a current level or when no
    /// next group exists.
    /// </summary>
    public void GoToNextLevel()
    {
        if (curLevel == null)
        {
            return;
        }

        int index = curLevel.group + 1;
        LevelInfo info = GetLevelFromGroup(index);
        if (info != null)
        {
            _curLevel = info;
            LoadLevel(info);
        }
    }

    public void OverTake()
    {
        _overTake++;
        Debug.Log("overtake:" + _overTake);
    }

    /// <summary>
    /// curLevel is set before the scene loads, so OnEnterLevel, run from the sceneLoaded hook,
    /// reads the new level.
    /// </summary>
    public void LoadLevel(LevelInfo level)
    {
        MusicManager.instance.StopMusic();
        ShowLoading(true);
        curLevel = level;
        StartCoroutine(LoadScene(level));
    }

    /// <summary>
    /// Restarts from the group's first level, even if the player was in a later sub-level.
    /// </summary>
    public void ResetLevel()
    {
        if(curLevel!=null)
        {
            LevelInfo info = GetLevelFromGroup(curLevel.group);
            LoadLevel(info);
        }
    }

    /// <summary>
    /// The scene name is the scene type and scene time joined by an underscore; Random levels
    /// always use Coast_Noon. The load is not additive, so the new scene replaces the current one.
    /// </summary>
    IEnumerator LoadScene(LevelInfo level)
    {
        string sceneName = string.Empty;
        if (level.sceneType != SceneType.Random)
        {
            sceneName = level.sceneType.ToString() + "_" + level.sceneTime.ToString();
        }
        else
        {
            sceneName = "Coast_Noon";
        }
        SceneManager.LoadScene(sceneName);
        yield return null;
    }

    /// <summary>
    /// Does nothing when no Global object exists.
    /// </summary>
    void ShowLoading(bool bVisible)
    {
        GameObject globalGo = GameObject.Find("Global");
        if (globalGo != null)
        {
            UIManager globalUI = globalGo.GetComponent<UIManager>();
            globalUI.loadingPanel.gameObject.SetActive(bVisible);
        }
    }

    /// <summary>
    /// 显示倒计时
    /// </summary>
    /// <param name="number"></param>
    public void ShowCountDown(int number)
    {
        // A number of 0 or more must index into countDownSprites. 0 gets a wider green image,
        // higher numbers a narrow white one, and a negative number hides the image.
        GameObject countDownGo = GameObject.Find("Global/Window/CountDown");
        if (countDownGo != null)
        {
            UnityEngine.UI.Image countDownImg = countDownGo.GetComponent<UnityEngine.UI.Image>();
            if (countDownImg != null)
            {
                if (number >= 0)
                {
                    countDownImg.gameObject.SetActive(true);
                    countDownImg.sprite = UIManager.instance.hud.countDownSprites[number];
                    if (number == 0)
                    {
                        countDownImg.rectTransform.sizeDelta = new Vector2(164,99);
                        countDownImg.color = Color.green;
                    }
                    else
                    {
                        countDownImg.rectTransform.sizeDelta = new Vector2(82, 99);
                        countDownImg.color = Color.white;
                    }
                }
                else
                {
                    countDownImg.gameObject.SetActive(false);
                }
            }
        }
    }


    /// <summary>
    /// Gold collected this run: OnEnterLevel resets it, AddGold raises it by one, and it is stored
    /// as the anti-cheat library's ObscuredInt.
    /// </summary>
    ObscuredInt _gold = 0;
    public int goldCollection
    {
        get
        {
            return _gold;
        }
    }

    public void AddGold()
    {
        _gold++;
    }

    /// <summary>
    /// Adds bonus seconds to the running timer.
    /// </summary>
    public void AddTime(int addValue)
    {
        _time += addValue;
    }

}
