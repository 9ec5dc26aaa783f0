/*
 * Shows the result screen for a finished level. Show credits the gold, records the best distance
 * for Endless levels, switches the win/fail titles, buttons and cups, and requests an interstitial
 * named after the outcome. It then updates the rating and tracking fields in PlayerData from the
 * days since firstStartTime. GoToNextLevel and Reset forward to LevelManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class UISettlement : MonoBehaviour
{
    public Text txtGold;
    public Text txtDistance;
    public GameObject distanceInfoGO;
		
	public GameObject btnGarage;
	public GameObject winCup;
	public GameObject failCup;
	public GameObject txtFailTip;
    public GameObject reddot;

    public Transform titleWin;
    public Transform titleFail;
    public Transform restartWin;
    public Transform nextWin;
    public Transform restartFail;
    public Transform nextFail;

    // Use this for initialization
    void Start () {
    	
    }

    // Update is called once per frame
    void Update () {
    }
		
	[ComBind]
	public void GoToNextLevel()
	{
		LevelManager.instance.GoToNextLevel ();
	}

	[ComBind]
	public void Reset()
	{
		LevelManager.instance.ResetLevel();
	}

    public void Show(bool win,int gold,float distance =0)
    {
        PlayerData.instance.gold += gold;
        gameObject.SetActive(true);
        distanceInfoGO.SetActive (true);
		// Rounds to two decimals for both the display and the best-distance check, so 3.456
		// becomes 3.46.
		double dis = Math.Round (distance,2);
		var type = LevelManager.instance.curLevel.levelType;
        if (dis > PlayerData.instance.bestDistance && type == LevelType.Endless)
        {
            PlayerData.instance.bestDistance = (float)dis;
        }
		txtDistance.text =  dis + "KM";
        txtGold.text = gold + "";
        titleWin.gameObject.SetActive(win);
        titleFail.gameObject.SetActive(!win);
        restartWin.gameObject.SetActive(win);
        nextWin.gameObject.SetActive(win);
        // On Gold levels the fail restart button stays hidden.
        restartFail.gameObject.SetActive(!win && !(type == LevelType.Gold));
		winCup.SetActive (win);
		failCup.SetActive (!win);
		txtFailTip.SetActive (!win);
        reddot.SetActive(VehicleManager.instance.canLevelUpCurVehicle);
            
		if (win) {
			Debug.Log("111");
			LorroFenAdManager.Instance.ShowInterstitial("success");
		} else if (!win) {
			Debug.Log("222");
			LorroFenAdManager.Instance.ShowInterstitial("failed");
		}

        // Whole days elapsed, truncated: 1 day 23 hours counts as 1.
        int days = (DateTime.UtcNow - PlayerData.instance.firstStartTime).Days;
        // From group 3 onward, once rateSpanPassDays have passed, each result adds one. From the
        // sixth result on, a win shows the rate prompt.
        if (days >= PlayerData.instance.rateSpanPassDays && LevelManager.instance.curLevel.group >= 3)
        {
            PlayerData.instance.rateFinishLevelCount++;
            if(PlayerData.instance.rateFinishLevelCount > 5)
            {
                if(win)
                {
                    UIManager.instance.hud.ShowRate(true);
                }
            }
        }
        // Days 1 to 5 set trackLevelTwice, and day 0 sets trackLevelFirst only on a group 3 level.
        // Each flag is only ever set to true.
        if (1 <= days && days <= 5)
        {
            if (!PlayerData.instance.trackLevelTwice)
            {
                PlayerData.instance.trackLevelTwice = true;
            }
        }
        else if (days == 0)
        {
            if (!PlayerData.instance.trackLevelFirst && LevelManager.instance.curLevel.group == 3)
            {
                PlayerData.instance.trackLevelFirst = true;
            }
        }     
    }
		
	public void OpenGarage()
	{
		SceneManager.LoadScene("Garage");
	}
}
