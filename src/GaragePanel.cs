/*
 * Shows one vehicle at a time in a garage screen and lets the player page through vehicles, buy
 * one, pick it for use and upgrade its attributes with gold. Refresh(id) redraws everything. It
 * loads the vehicle's config, then branches on whether PlayerData reports the vehicle as bought:
 * an owned vehicle gets its attribute levels, use state and upgrade items, and an unowned one gets
 * a greyed sprite, a lock panel and a buy button. Buying and levelling up spend PlayerData gold,
 * save, and call Refresh again. When gold is short, the free-gold window opens if the
 * "incentive_ad" switch allows it; otherwise a tip shows for two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class GaragePanel : MonoBehaviour
{

    public Text txtName;
    public Text txtPrice;
    public Text txtGold;

    public UIEnergyBar[] attrBars;

    public VehicleUpgradeItem[] upgradeItems;

    public GameObject btnBuy;
    public GameObject btnUse;
    public GameObject useFlag;

    public GameObject lockPanel;
    public GameObject levelUpPanel;
    public GameObject btnBuyDot;

    public GameObject FreeGoldBtn;
    public GameObject AddGoldBtn;

    public GameObject TipPanel;

    public Sprite[] vehicleSprites;

    public Image vehicleSprie;

    public UISlider uiSlider;

    /// <summary>
    /// Config of the shown vehicle. Only Refresh sets it, and only when a config is found, so it
    /// keeps the last valid vehicle.
    /// </summary>
    VehicleCfgInfo _curVehicleCfg;

    /// <summary>
    /// Vehicle ids are 1-based, while the slider and sprite indexes are 0-based, so id 3 uses index
    /// 2.
    /// </summary>
    int _curId = 1;

    /// <summary>
    /// Assigned only when the shown vehicle is owned. GetLevelUpInfo and OnLevelUp read it.
    /// </summary>
    VehicleInfo _curVehicle;


    void Start()
    {
        RefreshFreeGoldBtn();
        // The first vehicle is drawn before the gold label so that the panel starts on id 1.
        Refresh(_curId);
        RefreshGold(PlayerData.instance.gold);

        // Plain assignment replaces any earlier handler. OnDestroy clears it so that PlayerData
        // does not call into a destroyed panel.
        PlayerData.instance.onChangeGold = RefreshGold;
    }

    void OnDestroy()
    {
        PlayerData.instance.onChangeGold = null;
    }

    void RefreshFreeGoldBtn()
    {
        // Both gold buttons appear or hide together, following the same ad switch that OnBuy and
        // OnLevelUp check.
        if (LorroFenAdManager.Instance.CanShowSwich("incentive_ad"))
        {
            FreeGoldBtn.gameObject.SetActive(true);
            AddGoldBtn.gameObject.SetActive(true);
        }
        else
        {
            FreeGoldBtn.gameObject.SetActive(false);
            AddGoldBtn.gameObject.SetActive(false);
        }

    }

    void RefreshGold(int gold)
    {
        txtGold.text = gold.ToString();
    }

    void Refresh(int id)
    {

        VehicleCfgInfo cfg = VehicleManager.instance.GetVehicleInfo(id);

        // A null config leaves the panel unchanged. This is how paging past either end is ignored,
        // for example OnPrev at id 1 asking for id 0.
        if (cfg != null)
        {
            _curVehicleCfg = cfg;

            _curId = id;

            uiSlider.SetIndex(_curId - 1);

            txtName.text = Language.instance.GetText(_curVehicleCfg.name);

            txtPrice.text = _curVehicleCfg.gold + string.Empty;

            vehicleSprie.sprite = vehicleSprites[id - 1];

            VehicleInfo vehicle = PlayerData.instance.GetBoughtVehicle(_curId);


            if (vehicle != null)
            {
                btnBuyDot.SetActive(false);

                _curVehicle = vehicle;

                // Exactly three attributes are drawn, so attrBars must hold at least three bars.
                for (int index = 0; index < 3; index++)
                {
                    attrBars[index].Show(vehicle.attrLevel[index], _curVehicleCfg.startAttr[index], _curVehicleCfg.maxAttr[index]);
                }

                btnBuy.SetActive(false);
                lockPanel.SetActive(false);
                vehicleSprie.color = Color.white;

                levelUpPanel.SetActive(true);

                RefreshUseFlag(_curId);

                RefreshUpgradePanel();
            }
            else
            {
                // The red dot on the buy button lights only when the player's gold covers the
                // price.
                btnBuyDot.SetActive(PlayerData.instance.gold >= _curVehicleCfg.gold);

                levelUpPanel.SetActive(false);

                vehicleSprie.color = Color.gray;

                btnBuy.SetActive(true);
                btnUse.SetActive(false);
                useFlag.SetActive(false);

                lockPanel.SetActive(true);

                for (int index = 0; index < 3; index++)
                {
                    // An unowned vehicle's bars show level 1, which previews its starting values.
                    attrBars[index].Show(1, _curVehicleCfg.startAttr[index], _curVehicleCfg.maxAttr[index]);
                }
            }

        }

    }

    void RefreshUseFlag(int id)
    {
        // The flag and the use button are mutually exclusive: the flag shows for the vehicle in
        // use, the button for any other.
        useFlag.SetActive(PlayerData.instance.curUseVehicle == id);

        btnUse.SetActive(PlayerData.instance.curUseVehicle != id);
    }

    void RefreshUpgradePanel()
    {

        for (int index = 0; index < upgradeItems.Length; index++)
        {

            // Each item's array index is cast to VehicleAttr, so the upgradeItems order must match
            // the enum order.
            upgradeItems[index].SetLevelUpInfo(GetLevelUpInfo((VehicleAttr)index), index);
        }
    }

    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        { 
            BackToEntryScene();

        }
    }


    [ComBind] // 加载场景
    public void BackToEntryScene() 
    {
        SceneManager.LoadScene("Entry");
    }


    [ComBind] // UI点击事件
    public void OnBuy()
    {
        Debug.Log(PlayerData.instance.gold);
        
        // 点击购买按钮
        if (PlayerData.instance.gold >= _curVehicleCfg.gold)
        {
            // The purchase is recorded before the redraw so that Refresh takes the owned branch;
            // the gold is deducted and saved afterwards.
            PlayerData.instance.Buy(_curVehicleCfg);
            Refresh(_curId);
            //花费金币
            PlayerData.instance.gold -= _curVehicleCfg.gold;

            PlayerData.instance.Save();

        }
        else if (LorroFenAdManager.Instance.CanShowSwich("incentive_ad"))
        {
            
            OpenFreeGolds();

        }
        else
        {
            TipPanel.gameObject.SetActive(true);

            // CloseTip hides the tip again after two seconds.
            StartCoroutine(CloseTip());
        }
    }

    [ComBind]
    public void OnNext()
    {
        // No bounds check is done here; Refresh ignores ids that have no config.
        Refresh(_curId + 1);

    }

    [ComBind]
    public void OnPrev()
    {
        Refresh(_curId - 1);
    }

    [ComBind]
    public void OnUse()
    {

        // RefreshUseFlag then hides the use button and shows the flag for this id.
        PlayerData.instance.curUseVehicle = _curId;

        RefreshUseFlag(_curId);

    }

    VehicleLevelUpInfo GetLevelUpInfo(VehicleAttr attr)
    {
        int curAttrLevel = _curVehicle.attrLevel[(int)attr];

        // Asks for the level after the current one: an attribute at level 2 looks up level 3.
        // OnLevelUp treats a null result as nothing to upgrade.
        VehicleLevelUpInfo info = VehicleManager.instance.GetLevelUpInfo(_curVehicleCfg.id, curAttrLevel + 1);

        return info;

    }

    [ComBind]
    public void OnLevelUp(int attrIndex)
    {

        VehicleLevelUpInfo info = GetLevelUpInfo((VehicleAttr)attrIndex);

        if (info == null)
        {
            return;
        }

        Debug.Log("当前升级所需金币" + info.consumeGold[attrIndex]);
        Debug.Log("玩家金币" + PlayerData.instance.gold);


        // consumeGold is indexed by attribute, so each attribute has its own price at that level.
        if (info.consumeGold[attrIndex] > PlayerData.instance.gold)
        {

            if (LorroFenAdManager.Instance.CanShowSwich("incentive_ad"))
            {
                
                OpenFreeGolds();

            }
            else
            {
                TipPanel.gameObject.SetActive(true);

                StartCoroutine(CloseTip());

            }

            return;
        }

        PlayerData.instance.gold -= info.consumeGold[attrIndex];

        _curVehicle.attrLevel[attrIndex] += 1;

        // The value rises one tenth of the start-to-max range per level. For example, start 100,
        // max 200 and level 3 give 100 + 100 / 10 * 3 = 130.
        _curVehicle.attr[attrIndex] = _curVehicleCfg.startAttr[attrIndex] +
            (_curVehicleCfg.maxAttr[attrIndex] - _curVehicleCfg.startAttr[attrIndex]) / 10 * _curVehicle.attrLevel[attrIndex];


        PlayerData.instance.Save();

        // The redraw updates the bars and the upgrade items to show the new level.
        Refresh(_curId);
    }

    IEnumerator CloseTip()
    {
        // WaitForSeconds uses scaled time, so the tip stays open longer or shorter if
        // Time.timeScale changes.
        yield return new WaitForSeconds(2f);

        TipPanel.gameObject.SetActive(false);
    }

    [ComBind]
    public void OpenFreeGolds()
    {
        
        // The free-gold window's callback opens the common window with an empty handler.
        UIManager.instance.freeGoldsWnd.Show(string.Empty,
            ()=>{
        
                UIManager.instance.commonWnd.Show(57,()=>{});
        
            });
    }
}
