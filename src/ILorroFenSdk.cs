/// <summary>
/// The ad, billing and analytics SDK as the game calls it through LorroFenSdkManager.
/// </summary>
public interface ILorroFenSdk
{
    void Init();
    void ShowToast(string content);
    void ShowUnityTost(string content);
    /// <summary>
    /// The price is an int, and the interface gives it no unit.
    /// </summary>
    void Pay(string productid, string productname, string productdesc, int price);
    void UseRedemptionCode(string redemptionCode);
    void ShowInterstitial(string pageType);
    /// <summary>
    /// This overload of ShowInterstitial adds two integers, so an implementing class has to provide
    /// both forms.
    /// </summary>
    void ShowInterstitial(string pageType, int adType, int customVal);
    void ShowBanner(int anchor, string pageType);
    bool HasBanner(string pageType);
    void HideBanner();
    void ShowVideo(bool state, string pageType);
    /// <summary>
    /// Like HasBanner, it takes the same page type as its Show call, so callers can check before
    /// they show.
    /// </summary>
    bool HasVideo(string pageType);
    bool GetMarketState();
    void GotoMarket();
    void ShowExit();
    bool ShowAdTip();
    bool CanShowSwich(string swichType);
    void CallPhone(string number);
    void OpenEmail();
    bool SkipQQ(string number);
    bool IncludeAd();
    void StartLevel(string level);
    void FailLevel(string level);
    void FinishLevel(string level);
    void OnEvent(string eventId);
    void ADEvent(int adType, string eventType, int adEvent);
}
