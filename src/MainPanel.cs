/*
 * Drives the main menu. Start shows the top banner, starts music if it is enabled, binds the gold
 * label to PlayerData's gold callback and hooks DailyPrizeManager's prize callback to grey the
 * gift button. RefreshIcon sets the level-up tip, the gift button and the challenge entry from
 * vehicle, prize and newBie state. It runs again when the level selector is backed out of or when
 * HideBanner is called. OnDestroy clears the gold callback so PlayerData stops calling into this
 * panel's label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainPanel : MonoBehaviour {

    public Text txtCoin;
    public GameObject One;
    public GameObject Two;
    public GameObject Three;
    private Animator _curAnimator;
    public AnimationTools animtionTools;
    public GameObject newBieArrow;
    public GameObject newBieArrow1;
    public GameObject tipLevelUp;
    public GameObject dailyPanel;
    public GameObject giftBtn;
    public GameObject challengeGo;
    public GameObject newBieBtn;
    public GameObject newBieLevel;
    /// <summary>
    /// Set by the first back press and cleared only when the exit dialog opens.
    /// </summary>
    private bool _exitTipShown = false;
    /// <summary>
    /// Limits the automatic daily panel to once for each MainPanel instance.
    /// </summary>
    private bool _shownDailyPanel;

    // Use this for initialization
    void Start () {
        
        LorroFenAdManager.Instance.ShowBanner(LorroFenSdk.TOP, "main");
        Debug.Log("主界面展示banner");
        if (GameStateManager.enableMusic)
        {
            MusicManager.instance.PlayMusic();
        }
        txtCoin.text = PlayerData.instance.gold + "";
        // Assignment rather than +=, so this replaces any earlier handler and only this panel
        // hears gold changes until OnDestroy nulls it.
        PlayerData.instance.onChangeGold = (gold) =>
        {
            txtCoin.text = PlayerData.instance.gold + "";
        };

        if (PlayerData.instance.newBie)
        {
            newBieArrow.SetActive(true);
            newBieArrow1.SetActive(true);
        }
        else
        {
            newBieArrow.SetActive(false);
            newBieArrow1.SetActive(false);
        }

        PlayerData.instance.enterGame = true;

        // Update reads this to tell whether the level-selector state is playing.
        _curAnimator = gameObject.GetComponent<Animator>();

        DailyPrizeManager.instance.onGetPrize = ()=>
        {
            giftBtn.GetComponent<Image>().color = Color.gray;
            giftBtn.GetComponentInChildren<Text>(true).color = Color.gray;
        };

        RefreshIcon();
    }

    void RefreshIcon()
    {
        tipLevelUp.SetActive(VehicleManager.instance.canLevelUpCurVehicle && !PlayerData.instance.newBie);
        var showGift = DailyPrizeManager.instance.haveDailyPrize;
        // haveDailyPrize 0 hides the button, 1 shows it white and 2 shows it grey. Any other
        // non-zero value shows it with its colours left as they were.
        giftBtn.SetActive(showGift != 0 && !PlayerData.instance.newBie);
        if (showGift == 1)
        {
            giftBtn.GetComponent<Image>().color = Color.white;
            giftBtn.GetComponentInChildren<Text>(true).color = Color.white;
            // Opens the daily panel automatically at most once, and only when startLevel is set.
            if (PlayerData.instance.startLevel && !_shownDailyPanel)
            {
                OpenDailyPanel();
                _shownDailyPanel = true;
            }
        }
        else if (showGift == 2)
        {
            giftBtn.GetComponent<Image>().color = Color.gray;
            giftBtn.GetComponentInChildren<Text>(true).color = Color.gray;
        }
        challengeGo.SetActive(!PlayerData.instance.newBie);
    }

    // Update is called once per frame
    void Update () {
        // Any of these three objects that becomes active is turned off again on the next frame.
        if (One.activeSelf)
        {
            One.SetActive(false);
        }
        if (Three.activeSelf)
        {
            Three.SetActive(false);
        }
        if (Two.activeSelf)
        {
            Two.SetActive(false);
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Back closes the level selector when it is shown. Otherwise the first press shows a
            // toast and the next opens the exit dialog. _exitTipShown has no timeout, so that
            // second press can come any time later.
            if (_curAnimator.GetCurrentAnimatorStateInfo(0).IsName("MainPanel-LevelIn"))
            {
                // Runs before hiding the level selector so the gift and challenge items hidden by
                // ClickNext return with current state.
                RefreshIcon();
                _curAnimator.SetTrigger("HideLevel");
            }else
            {
                if (!_exitTipShown)
                {
                    LorroFenAdManager.Instance.ShowToast("在按一次退出游戏");
                    _exitTipShown = true;
                }
                else
                {
                    LorroFenAdManager.Instance.ShowExit();
                    _exitTipShown = false;
                }
            }

        }
    }

   
    private void OnDestroy()
    {
        PlayerData.instance.onChangeGold = null;
    }

    [ComBind]
    public void OpenGarage()
    {
        LorroFenAdManager.Instance.ShowBanner(LorroFenSdk.TOP, "main");
        Debug.Log("车库展示banner");
        SceneManager.LoadScene("Garage");
    }


    [ComBind]
    public void OpenFreeGolds()
    {
        UIManager.instance.freeGoldsWnd.Show(string.Empty, () =>
        {
        });
    }

    [ComBind]
    public void OpenSettingWnd()
    {
        UIManager.instance.settingWindow.SetActive(true);
    }

    [ComBind]
    public void ShowBanner()
    {
    }

    /// <summary>
    /// Despite its name, it shows the top banner again and then refreshes the icons.
    /// </summary>
    public void HideBanner()
    {
        Debug.Log("返回主界面展示banner");
        LorroFenAdManager.Instance.ShowBanner(LorroFenSdk.TOP, "main");
        RefreshIcon();
    }

    public void OpenDailyPanel()
    {
        dailyPanel.SetActive(true);
    }

    public void ClickNext()
    {
        gameObject.GetComponent<AnimationTools>().Trigger("ShowLevel");
        LorroFenAdManager.Instance.ShowBanner(LorroFenSdk.TOP, "home");
        Debug.Log("选择关卡展示banner");
        // These stay hidden while levels are shown; RefreshIcon restores them when back is
        // pressed.
        giftBtn.SetActive(false);
        challengeGo.SetActive(false);
    }

    public void ClickNewBieStart()
    {
        newBieBtn.SetActive(false);
        newBieLevel.SetActive(true);
    }
}
