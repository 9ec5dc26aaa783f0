using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using PathologicalGames;

public class HUD : MonoBehaviour {

	public enum HUDState
	{

		Default,

		ReviveTick,

		ShowSettlement,

	}

	HUDState _state;

    public Text txtSpeed;
    public Text txtTime;

    public RectTransform cursor;

    public Text txtSpeedTime;

    public GameObject progressBar;
    public Transform progressFlag;

    public Sprite flagOn;
    public Sprite flagOff;

    public Text txtExtra;
    public Text txtExtraLabel;
    
    public Transform pausePanel;
    public Transform gameOverPanel;
    public UISettlement settlement;
    public Sprite[] crashSprites;

    public Sprite[] countDownSprites;

    public Image effect;

    public Image countDown;

    public GameObject speedTimeGO;
    public GameObject distanceGO;

    public GameObject remainTimeGO;

    public GameObject bestDistanceGO;

    public GameObject goldGO;

    public GameObject speedRearchGO;

    public GameObject levelInfoGO;

    public GameObject steerGO;

    public GameObject questTipGo;

    public GameObject infoProgressGo;

    public GameObject windGo;

    public GameObject progressHeader;

    public GameObject rateGO;

    public Image reciprocalBar;

    List<Image> _imgFlags = new List<Image>();

    public Text txtDistance;

    public Text txtBestDistance;

    public Text txtFloat;

    public Text txtGold;

    public Text txtGameOverTitle;

    public Text txtLevelInfo;

    public Text txtQuestTip;

    bool _isPanelPauseActive = false;

    private float _nativePosY = -1000f;
    
    public SpawnPool spawnPool;

    public GameObject touchMode;

    public GameObject tiltMode;

    public UINewBie uiNewBiew;

    public RectTransform endFlag;

    public RectTransform nativeAdPoint; 

    int _reviveCount= 0;

    int _countDownTime = 3;

    float _reviveStartTick = 0f;

    float _reviveTime = 0f;
    
    List<Transform> _goldTransList = new List<Transform>();

    bool _rating;

    void Start()
    {

        LorroFenAdManager.Instance.ShowBanner(LorroFenSdk.TOP, "main");


        UIManager.instance.hud = this;

        gameObject.SetActive(false);

        steerGO.SetActive(GameStateManager.controllerType == ControllerType.Touch);

        touchMode.SetActive(GameStateManager.controllerType == ControllerType.Touch);

        tiltMode.SetActive(GameStateManager.controllerType == ControllerType.Tilt);

        GameStateManager.onChangeControllerType = () =>
        {

            steerGO.SetActive(GameStateManager.controllerType == ControllerType.Touch);
            touchMode.SetActive(GameStateManager.controllerType == ControllerType.Touch);
            tiltMode.SetActive(GameStateManager.controllerType == ControllerType.Tilt);
        };
    }

	void OnDestroy(){
		
		UIManager.instance.hud = null;

        GameStateManager.onChangeControllerType = null;
	}

    void Update()
    {
        double remainTimeCnt = System.Math.Round(LevelManager.instance.time, 1);

        txtSpeed.text = Mathf.CeilToInt(BikeControlEx.instance.speedKmh) + string.Empty;

        if (GameStateManager.controllerType == ControllerType.Tilt)
        {
            BikeControlEx.instance.steerAmount = Mathf.Clamp(Input.acceleration.x, -1f, 1f);
        }

        //飞金币
        for (int i = 0; i < _goldTransList.Count; i++)
        {
            Transform gold = _goldTransList[i];
            if (gold.gameObject.activeSelf)
            {
                if (gold.position.y > goldGO.transform.position.y - 30)
                {
                    iTween.Stop(gold.gameObject);
                    spawnPool.Despawn(gold);
                }
            }
        }


        if (Input.GetKeyDown(KeyCode.Escape))
        {
            
            Debug.Log("Escape Level Scene");

            if (!PlayerData.instance.newBie)
            {
                OnPause();
            }
            
        }

		if (_state == HUDState.ReviveTick) {

			float t = Time.time - this._reviveStartTick;

			if (t < 5f) {
				reciprocalBar.rectTransform.sizeDelta = Vector2.Lerp (new Vector2(558f, 11f), new Vector2(0f, 11f), t / 5f);
			} else if (t > 8f) {

				_state = HUDState.ShowSettlement;

			}

		} else if (_state == HUDState.ShowSettlement) {

			OnEnd ();

			_state = HUDState.Default;
            
		}
    }

    public void UpdateCursor(float percent)
    {

        if (percent > 0)
        {
            Vector2 pos = cursor.anchoredPosition;

			float endPosX = endFlag.anchoredPosition.x;

            cursor.anchoredPosition = new Vector2(-endPosX + percent * (endPosX * 2), pos.y);
        }

    }

    private Vector2 Percent2Position(float percent)
    {
        Vector2 pos = cursor.anchoredPosition;

        return new Vector2(-349 + percent * 698, pos.y);
    }

    public void InitProgress(bool visible, List<float> stages = null)
    {

        progressBar.SetActive(visible);

        if (stages != null)
        {

            for (int index = 0; index < stages.Count; index++)
            {

                Transform objFlag = Instantiate(progressFlag);

                objFlag.SetParent(progressBar.transform);

                objFlag.GetComponent<RectTransform>().anchoredPosition = Percent2Position(stages[index]);
                objFlag.GetComponent<RectTransform>().localScale = Vector3.one;

                _imgFlags.Add(objFlag.GetComponent<Image>());

            }
        }

    }

    public void RefreshFlag(int stageIndex)
    {

        for (int index = 0; index < _imgFlags.Count; index++)
        {

            if (index < stageIndex)
            {
                _imgFlags[index].sprite = this.flagOn;
            }
            else
            {
                _imgFlags[index].sprite = this.flagOff;
            }


        }

    }

    public void ShowExtraInfo(bool visible, string lable, string content)
    {
        txtExtraLabel.gameObject.SetActive(visible);

        txtExtraLabel.text = lable;

        txtExtra.text = content;

    }

    public void ShowSpeedTime(bool visible, float speedTime, bool isRearchSpeed)
    {

        speedTimeGO.SetActive(visible);

        txtSpeedTime.text = Math.Round(speedTime, 1) + string.Empty;

        speedRearchGO.SetActive(isRearchSpeed);
    }

    public void ShowDistance(bool visible, float distance)
    {
        distanceGO.SetActive(visible);

		txtDistance.text = Math.Round(distance, 2) + string.Empty;


    }

    public void ShowRemainTime(bool visible, float leftTime)
    {

        remainTimeGO.SetActive(visible);
		txtTime.text = string.Format ("{0:F1}", leftTime);
    }

    public void ShowBestDistance(bool visible, float bestDistance)
    {
        bestDistanceGO.SetActive(visible);

        txtBestDistance.text = bestDistance + " KM";

    }

    public void ShowLevelInfo(bool visible, int level)
    {
        levelInfoGO.SetActive(visible);

        txtLevelInfo.text = level.ToString();

    }

    public void ShowProgressPanel()
    {
        LevelInfo curLevel = LevelManager.instance.curLevel;
        if (curLevel.levelType != LevelType.Endless)
        {
            infoProgressGo.SetActive(true);
        }
        
        if (curLevel.group > 3)
        {
            progressHeader.SetActive(false);
        }
    }

    public void ShowQuestTip()
    {
        questTipGo.SetActive(true);

        StartCoroutine(OnHideQuestTip());
    }

    IEnumerator OnHideQuestTip()
    {
        yield return new WaitForSeconds(5f);
        questTipGo.GetComponent<AnimationTools>().Trigger("Hide");

        yield return new WaitForSeconds(3f);
        ShowProgressPanel();
    }

    [ComBind()]
    public void OnPause()
    {
        LorroFenAdManager.Instance.ShowInterstitial("pause");

        if (GameStateManager.state != GameState.Finished)
        {
            SoundManger.instance.PlayCountDownSound(false);
            if (curLevel.group >= 6 && _nativePosY <= 0)
            {
                _nativePosY = nativeAdPoint.position.y;
            }


            Time.timeScale = 0;

            pausePanel.gameObject.SetActive(true);

            Debug.Log("adpos:" + nativeAdPoint.position);

            _isPanelPauseActive = true;

            GameStateManager.state = GameState.Finished;
        }
    }

    [ComBind()]
    public void OnGas(bool pressed)
    {
        BikeControlEx.instance.gasPressed = pressed;
        BikeControlEx.instance.accel = pressed ? 1f : 0f;
    }

    [ComBind()]
    public void OnBrake(bool pressed)
    {
        BikeControlEx.instance.brakePressed = pressed;
        BikeControlEx.instance.accel = pressed ? -1f : 0f;
    }

    [ComBind()]
    public void OnSteer(float amount)
    {
        BikeControlEx.instance.steerAmount = amount;
    }

    [ComBind()]
    public void BackToEntryScene()
    {

        if (_isPanelPauseActive)
        {
            OnContinue();
        }

        SceneManager.LoadScene("Entry");
    }


    [ComBind()]
    public void OnContinue()
    {
        pausePanel.GetComponent<AnimationTools>().Trigger("Hide");

        Time.timeScale = 1f;

        _countDownTime = 3;

        InvokeRepeating("CountDown", 1.0f, 1.0f);

    }

    void CountDown()
    {

        LevelManager.instance.ShowCountDown(_countDownTime);
        if (_countDownTime < 0)
        {
            GameStateManager.state = GameState.Running;
            CancelInvoke("CountDown");
        }

        _countDownTime--;
    }

    void OnApplicationPause(bool isPause)
    {

        if (isPause && GameStateManager.state == GameState.Running)
        {
            OnPause();
        }

    }

    public void GameOver(bool crash = false)
    {

        if (crash && curLevel.levelType != LevelType.Endless)
        {

            StartCoroutine(CrashRevive());

        }
        else
        {
            ShowWind(false);

			int lifeCount = curLevel.levelType == LevelType.Gold ? 1 : 2;

			if (PlayerData.instance.reviveCount < lifeCount) {

				_reviveTime = 5f;

				StartCoroutine(InnerGameOver(crash));
			}else{

				StartCoroutine(ShowSettlement(false));

			}
        }
    }

    IEnumerator InnerGameOver(bool crash)
    {

        if (crash)
            yield return new WaitForSeconds(1);
        else
            yield return null;

        effect.gameObject.SetActive(false);

        gameOverPanel.gameObject.SetActive(true);


        txtGameOverTitle.text = crash ? Language.instance.GetText(50) : Language.instance.GetText(22);


		_reviveStartTick = Time.time;

		_state = HUDState.ReviveTick;

    }



	[ComBind()]
	public void OnPlayVideo () {

		if (_state == HUDState.ShowSettlement) {
			return;
		}

		_state = HUDState.Default;

		LorroFenAdManager.Instance.PlayLorroFenVideo(LorroFenSdk.PAGE_FAIL, false, (customVal) => {
			if (customVal == LorroFenSdkManager.CUSTOM_REVIVE_TYPE) {
				gameOverPanel.gameObject.SetActive(false);
				PlayerData.instance.reviveCount++;
				StartCoroutine(DelayReset());
			}
		});
	}

	[ComBind()]
	public void OnEnd(){

		_state = HUDState.Default;

		gameOverPanel.GetComponent<AnimationTools>().Trigger("Hide");

        StartCoroutine(ShowSettlement(false));
    }

    public void OnReset()
    {
        OnContinue();
        LevelManager.instance.ResetLevel();
    }

    public LevelInfo curLevel
    {

        get
        {
            return LevelManager.instance.curLevel;
        }
    }

    IEnumerator ShowSettlement(bool bWin)
    {

		_rating = false;

        yield return new WaitForSeconds(1);

        int prize = curLevel.levelType == LevelType.Gold ? LevelManager.instance.goldCollection
			: curLevel.levelType == LevelType.Endless ? (int)(BikeControlEx.instance.posZ / 1000f * 10) : curLevel.prize;

        settlement.Show(bWin, prize, BikeControlEx.instance.posZ / 1000f);
    }


    IEnumerator DelayReset()
    {

        LevelManager.instance.AddTime(10);

        BikeControlEx.instance.ResetCamera();

        yield return new WaitForSeconds(1f);

        BikeControlEx.instance.Reset();
    }

    IEnumerator  CrashRevive()
    {
        yield return new WaitForSeconds(3f);    //等3秒，避免玩家长期在看动画
        
        effect.gameObject.SetActive(false);

        BikeControlEx.instance.ResetCamera();

        ShowWind(false);

        LevelManager.instance.AddTime(- 3);
        
        BikeControlEx.instance.Reset();
    }


    public void PlayCrashEffect()
    {
        effect.gameObject.SetActive(true);

        int index = UnityEngine.Random.Range(0, crashSprites.Length);

        effect.sprite = crashSprites[index];
    }

    //播放+10G飞字
    public void PlayFloatEffect(int laneId)
    {
        txtFloat.rectTransform.anchoredPosition = new Vector2((laneId + 1) * 260, 600);
        txtFloat.gameObject.SetActive(true);
        Hashtable table = new Hashtable();
        table.Add("y", 130f);
        table.Add("oncomplete", "PlayFloatComplete");
        table.Add("time", 2f);
        table.Add("oncompletetarget", this.gameObject);
        iTween.MoveAdd(txtFloat.gameObject, table);
    }

    //播放获取金币特效
    public void PlayGoldEffect(Vector3 startPoint)
    {
        

            Transform obj = spawnPool.Spawn("GoldEffect", startPoint, Quaternion.identity);
            
            
            obj.position = startPoint;
            Hashtable table = new Hashtable();
            table.Add("position", goldGO.transform.position);
            table.Add("time", 2f);
            iTween.MoveTo(obj.gameObject, table);
            _goldTransList.Add(obj);

            txtGold.text = LevelManager.instance.goldCollection + string.Empty;

            table.Clear();

            table.Add("scale", new Vector3(1.5f, 1.5f, 1.5f));
            table.Add("time", 1.5f);
            table.Add("oncompletetarget", this.gameObject);
            table.Add("oncomplete", "ScaleComplete");
            iTween.ScaleTo(this.txtGold.gameObject, table);
        
    }

    void ScaleComplete()
    {
        this.txtGold.transform.localScale = new Vector3(1, 1, 1);
    }

    void PlayFloatComplete()
    {
        txtFloat.gameObject.SetActive(false);
    }

    void FlyGoldUpdate(Transform trans)
    {
    }

    public void ShowWind(bool active)
    {

        windGo.SetActive(active);

        if (active)
        {
            for (int index = 0; index < windGo.transform.childCount; index++)
            {

                Transform trans = windGo.transform.GetChild(index);

                trans.gameObject.SetActive(UnityEngine.Random.Range(0, 2) == 1);
            }
        }


    }

    public  void StartNewBie(System.Action onEnd)
    {

        uiNewBiew.gameObject.SetActive(true);

        uiNewBiew.onEnd = onEnd;

    }

    [ComBind()]
    public void OnRate()
    {

        PlayerData.instance.rateFinishLevelCount = -5;

        PlayerData.instance.rateSpanPassDays += 7;

        _rating = true;



#if UNITY_ANDROID

        Application.OpenURL ("market://details?id=com.example.bikerider");

#elif UNITY_IOS

        Application.OpenURL("itms-apps://itunes.apple.com/cn/app/idAPP_STORE_ID?mt=8");

#endif

    }


    [ComBind()]
    public void OnCloseRate()
    {

        PlayerData.instance.rateFinishLevelCount = 0;

        rateGO.SetActive(false);

        _rating = false;

    }

    public void ShowRate(bool bVisible)
    {

        rateGO.SetActive(bVisible);
    }


    public  void OpenSettingPanel()
    {
		UIManager.instance.settingWindow.SetActive (true);
    }
}
