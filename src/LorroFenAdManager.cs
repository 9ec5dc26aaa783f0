/*
 * Gives game code one persistent component through which ad, payment, store, contact and
 * level-tracking requests pass. Almost every method forwards straight to
 * LorroFenSdkManager.Instance.CurLorroFenSdk, so whichever ILorroFenSdk the manager currently
 * holds decides what actually happens. Video playback goes through the manager's ShowLorroFenVideo
 * instead, because the manager must store the finish callback and page type before the SDK call.
 * The component is created on first access and survives scene loads.
 */
using UnityEngine;
using System;
public class LorroFenAdManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the Instance getter; stays null until the first access.
    /// </summary>
    private static LorroFenAdManager _instance;
    private static readonly object _lock = new object();

    public static LorroFenAdManager Instance
    {
        get
        {
            // The first access builds a new GameObject to host the component, and
            // DontDestroyOnLoad keeps it, with its OnApplicationFocus handler, alive across scene
            // changes.
            if (_instance == null)
            {
                lock (_lock)
                {
                    GameObject go = new GameObject("(SingleTon)" + typeof(LorroFenAdManager).Name);
                    _instance = go.AddComponent<LorroFenAdManager>();
                    DontDestroyOnLoad(go);
                }
            }
            return _instance;
        }
    }


    void OnApplicationFocus(bool focus)
    {
        // Runs only when the app regains focus and the SDK reports a market state of true. Off
        // Android, or with LorroFenSdkManager.ENABLE false, GetMarketState returns false and
        // nothing happens.
        if (focus && LorroFenSdkManager.Instance.CurLorroFenSdk.GetMarketState())
        {
            PlayerPrefs.SetString(LorroFenSdkManager.Instance.CurLorroFenSdk.GetMarketState().ToString(),
                                  PlayerPrefs.GetString(LorroFenSdkManager.Instance.CurLorroFenSdk.GetMarketState().ToString())+false);
            PlayerPrefs.Save();
            Debug.Log("get market reward");
        }
    }

    //anchor  48上 80下
    public void ShowBanner(int anchor,string pageType)
    {
        // The banner is shown only if HasBanner reports one, and HasBanner logs a banner request
        // event before it asks. anchor takes LorroFenSdk.TOP (48) or BOTTOM (80).
        if (LorroFenSdkManager.Instance.CurLorroFenSdk.HasBanner(pageType))
        {
            LorroFenSdkManager.Instance.CurLorroFenSdk.ShowBanner(anchor,pageType);
        }
    }
  public void ShowUnityTost(string content)
    {
        LorroFenSdkManager.Instance.CurLorroFenSdk.ShowUnityTost(content);
    }

    //pageType 界面类型 home / main/ pause/ exit/ success/ failed/ gift/ end/ noaction/ free/ switchin
    public void ShowInterstitial(string PageTypes)
    {
        Debug.Log(22222);
        LorroFenSdkManager.Instance.CurLorroFenSdk.ShowInterstitial(PageTypes);
    }
    //支付
    public void InPurchasing(string productid, string productname, string productdesc , int price)
    {
        LorroFenSdkManager.Instance.CurLorroFenSdk.Pay(productid, productname, productdesc, price);
    }
    //判断是否有视频  pageType 界面类型 pageType 界面类型 home / main/ pause/ exit/ success/ failed/ gift/ end/ noaction/ free/ switchin
    public bool HaveVideo(string pageType)
    {
        // Each check also logs a video AD_REQUEST event for pageType, so polling this counts as
        // repeated requests.
        return LorroFenSdkManager.Instance.CurLorroFenSdk.HasVideo(pageType);
    }
    //判断点击率
    public bool HaveInctive(string pageType )
    {
        return true;
    }
    //播放视频  pageType 界面类型 home / main/ pause/ exit/ success/ failed/ gift/ end/ noaction/ free/ switchin
    public void PlayLorroFenVideo(string pageType, bool state = false, Action<int> onFinish = null)
    {
        // Goes through the manager so that onFinish and pageType are stored first; onFinish later
        // receives the customVal parsed from the native video callback.
        LorroFenSdkManager.Instance.ShowLorroFenVideo(pageType, state, onFinish);
    }
    //退出游戏
    public void ShowExit()
    {
        LorroFenSdkManager.Instance.CurLorroFenSdk.ShowExit();
    }
    //播放弹出框
    public void ShowToast(string content)
    {
        LorroFenSdkManager.Instance.CurLorroFenSdk.ShowToast(content);
    }
    //关闭banner
    public void HideBanner()
    {
        LorroFenSdkManager.Instance.CurLorroFenSdk.HideBanner();
    }
    //弹窗toast
    public bool IsShowAdTip()
    {
       return  LorroFenSdkManager.Instance.CurLorroFenSdk.ShowAdTip();
    }
    //打开应用市场
    public void GoToMarket()
    {
        LorroFenSdkManager.Instance.CurLorroFenSdk.GotoMarket();
    }
    //兑换码 code
    public void Redeem(string code)
    {
        LorroFenSdkManager.Instance.CurLorroFenSdk.UseRedemptionCode(code);
    }

    //打开电话
    public void CallPhone(string number)
    {
        LorroFenSdkManager.Instance.CurLorroFenSdk.CallPhone(number);
    }
    //打开邮件
    public void OpenEmail()
    {
        LorroFenSdkManager.Instance.CurLorroFenSdk.OpenEmail();
    }
    //按钮开关 swichType "showLogin","showBuy","showMarket","invokeInterstitial","kefu","removead","wechat",
    public bool CanShowSwich(string swichType)
    {
        return LorroFenSdkManager.Instance.CurLorroFenSdk.CanShowSwich(swichType);
    }
    //跳转QQ
    public bool SkipQQ(string number)
    {
        return LorroFenSdkManager.Instance.CurLorroFenSdk.SkipQQ(number);
    }
    //打开微信公众号
    public void GotoOfficialAccount()
    {
        // Opens the link with Application.OpenURL rather than through the SDK. The string
        // duplicates LorroFenSdk.WE_CHAT_URL, so the two must be changed together.
        Application.OpenURL("http://jump.example/WeChat/?k=WECHAT_KEY_PLACEHOLDER&i=556");
    }
    //返回是否包含广告相关设置
    public bool IncludeAd()
    {
        return LorroFenSdkManager.Instance.CurLorroFenSdk.IncludeAd();
    }
    //记录赢了什么关卡
    public void FinishLevel(string id)
    {
        LorroFenSdkManager.Instance.CurLorroFenSdk.FinishLevel(id);
    }
    //记录输了什么关卡
    public void FailLevel(string id)
    {
        LorroFenSdkManager.Instance.CurLorroFenSdk.FailLevel(id);

    }
    //记录开始
    public void StartLevel(string id)
    {
        LorroFenSdkManager.Instance.CurLorroFenSdk.StartLevel(id);

    }
}
