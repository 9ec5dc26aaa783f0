/*
 * Receives string messages from the native side on the "Global" object that LorroFenSdkManager
 * creates. It parses each message and passes the resulting integer to the manager's Invoke
 * methods, which run whatever callback the last show call stored. Video, pay and check-pay
 * messages have the form "succ_<n>"; interstitial and redemption messages are a bare integer.
 */
using UnityEngine;
using System;

public class LorroFenSdkCallback : MonoBehaviour
{
    private int _customVal;
    public void OnApplicationFocus(bool focus)
    {
        if (focus == true)
        {
            Debug.Log("zeus----------focus");
        }
    }

    //播放奖励视频回调
    public void VedioPlayedCallback(string strCustomVal)
    {
        Debug.Log("zeus----------VedioPlayedCallback");
        // "succ_3" splits into ["succ","3"] and triggers the success path with 3 and type 1
        // (video). Any other message, such as "fail_3" or "succ_3_x", is ignored. A non-numeric
        // number part makes int.Parse throw FormatException.
        string[] vs = strCustomVal.Split('_');

        if (vs.Length == 2 && vs[0].Equals("succ"))
        {
            _customVal = int.Parse(vs[1].Trim());
            LorroFenSdkManager.Instance.InvokeVideoSuccCallback(int.Parse(vs[1].Trim()),1);


        }
    }

    public void GiftPlayedCallback(string strCustomVal)
    {


    }

    public void InterstitialPlayedCallback(string strCustomVal)
    {
        Debug.Log("zeus----------InterstitialPlayedCallback");
        _customVal = int.Parse(strCustomVal.Trim());
        // Type 2 makes the manager log an interstitial AD_CLICK event before it runs the stored
        // success callback.
        LorroFenSdkManager.Instance.InvokeVideoSuccCallback(int.Parse(strCustomVal.Trim()),2);
    }

    //市场 购买
    public void GotoMarketCallback(string data)
    {
        // Each market callback adds 1000 to the "Currency" PlayerPrefs value (0 when unset) and
        // saves at once; the data string is not read.
        PlayerPrefs.SetInt("Currency", PlayerPrefs.GetInt("Currency") + 1000);

        PlayerPrefs.Save();
    }

    //兑换成功
    public void UseRedemptionCodeCallbackSucc(string data)
    {
        _customVal = int.Parse(data.Trim());
        LorroFenSdkManager.Instance.InvokeUseRedemptionCodeSucc(_customVal);
    }

    //兑换失败
    public void UseRedemptionCodeCallbackFail(string data)
    {
        _customVal = int.Parse(data.Trim());
        LorroFenSdkManager.Instance.InvokeUseRedemptionCodeFail(_customVal);
    }

    //内购回调
    public void PayCallBack(string result)
    {
        string[] vs = result.Split('_');

        if (vs.Length == 2 &&vs[0].Equals("succ"))
        {
            _customVal = int.Parse(vs[1].Trim());
            LorroFenSdkManager.Instance.InvokePayCallback(_customVal);            
        }
        else
        {

        }
    }

    //检测支付是否成功
    public void CheckPayCallBack(string result)
    {
        string[] vs = result.Split('_');
        if (vs.Length == 2 && vs[0].Equals("succ"))
        {
            _customVal = int.Parse(vs[1].Trim());
            LorroFenSdkManager.Instance.InvokeCheckPayCallback(_customVal);
        }
        else
        {

        }
    }

    public void ExitCallback()
    {

        // A native exit message leads to an interstitial for the exit page.
        LorroFenAdManager.Instance.ShowInterstitial(LorroFenSdk.PAGE_EXIT);
    }
}
