/*
 * Implements ILorroFenSdk as a thin bridge to the Android activity: Init fetches UnityPlayer's
 * current activity, and nearly every method then calls a Java method of the same or a related name
 * through CallMethod or CallMethod<T>. Both helpers do nothing when LorroFenSdkManager.ENABLE is
 * false or the platform is not Android, so in the editor void calls are no-ops and queries return
 * default values (false or null). Show and availability methods also report an analytics event
 * through ADEvent. Init must run first; otherwise every call on Android only logs an error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//增加内置方法
public class LorroFenSdk : ILorroFenSdk
{
	public bool enable { get; set; }

	/// <summary>
	/// The current Unity activity, set by Init. It stays null off Android and before Init runs.
	/// </summary>
	protected AndroidJavaObject _aJavaObject = null;

	//ShowInterstitial(string)
	public const string PAGE_HOME = "home";
	public const string PAGE_MAIN = "main";
	public const string PAGE_PAUSE = "pause";
	public const string PAGE_EXIT = "exit";
	public const string PAGE_SUCCESS = "success";
	public const string PAGE_FAIL = "failed";
	public const string PAGE_GIFT = "gift";
	public const string PAGE_END = "end";
	public const string PAGE_NOACTION = "noaction";
	public const string PAGE_FREE = "free";
	public const string PAGE_SWITCHIN = "switchin";
    public const string PAGE_PAY = "pay";
    public const string PAGE_SPLASH = "splash";

    public const int TOP = 48;
	public const int BOTTOM = 80;
	//adType

	public const int AdType_SPLASH = 1;
	public const int AdType_BANNER = 2;
	public const int AdType_INTERSTITIAL = 3;
	public const int AdType_NATIVE = 4;
	public const int AdType_VIDEO = 5;
	public const int AdType_INACTIVE = 6;

	//adEvent
	public const int AD_REQUEST = 1;
	public const int AD_ERROR = 2;
	public const int AD_READY = 3;
	public const int AD_SHOW = 4;
	public const int AD_CLOSE = 5;
	public const int AD_CLICK = 6;
	public const int AD_FINISH = 7;

   // 开关状态 showLogin，showBuy，showMarket，invokeInterstitial,"kefu","removead","wechat",
    public const string SWICHTYPE_SHOW_LOGIN = "showLogin";
    public const string SWICHTYPE_SHOW_GET = "showBuy";
    public const string SWICHTYPE_SHOW_ENTRANCE = "showMarket";
    public const string SWICHTYPE_INVOKE_INTERSTITIAL = "invokeInterstitial";
    public const string SWICHTYPE_KEFU = "kefu";
    public const string SWICHTYPE_REMOVEAD = "removead";
    public const string SWICHTYPE_WECHAT = "wechat";
    public const string SWICHTYPE_VIDEO = "incentive_ad";

    //公众号    
    public const string WE_CHAT_URL = "http://jump.example/WeChat/?k=WECHAT_KEY_PLACEHOLDER&i=556";
    //QQ 群跳转
    public const string QQ_SERVICE = "0000000000";
    //客服电话
    public const string PHONE_NUMBER_SHOW = "0000-00000000";
    public const string PHONE_NUMBER_SERVICE = "000000000000";
    //客服邮箱
    public const string EMAIL = "service@mail.example";

    /// <summary>
    /// Fire-and-forget call into the activity; any Java return value is discarded.
    /// </summary>
    public void CallMethod(string name, params object[] args)
	{
		if (!LorroFenSdkManager.ENABLE)   //没有标记开启不执行
		{
			return;
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			if (_aJavaObject == null)
			{
				Debug.LogError("android java object is null, current platform : " + Application.platform);
				return;
			}
			// With no arguments, the overload of Call that takes only the method name is used.
			if (args.Length != 0)
			{
				_aJavaObject.Call(name, args);
			} else {
				_aJavaObject.Call(name);
			}
			Debug.Log("Call java method : " + name + " , args : " + args);
		}
	}

	/// <summary>
	/// Typed variant for queries. It returns default(T) (false for bool, null for string) when
	/// disabled, off Android, or before Init, so callers read "not reachable" as "no".
	/// </summary>
	public T CallMethod<T>(string name, params object[] args)
	{
        if (!LorroFenSdkManager.ENABLE)   //没有标记开启不执行
        {
            return default(T);
        }

        if (Application.platform == RuntimePlatform.Android)
		{
			if (_aJavaObject == null)
			{
				Debug.LogError("android java object is null, current platform : " + Application.platform);
				return default(T);
			}
			Debug.Log("Call java method : " + name + " , args : " + args);
			return _aJavaObject.Call<T>(name, args);
		}
		return default(T);
	}

	//初始化
	public void Init ()
	{
		// Takes the activity from UnityPlayer.currentActivity. On other platforms _aJavaObject
		// stays null, and CallMethod never touches it because of its own platform check.
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass _jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			_aJavaObject = _jclass.GetStatic<AndroidJavaObject>("currentActivity");
			if (_aJavaObject == null)
			{
				Debug.LogError("Can not fetch the android java object");
			}
		}
	}

	//显示toast
	public void ShowToast(string content)
	{
		CallMethod("ShowToast", content);    
    }

    public void ShowInactive(bool state,string pageType)
    {
        // Logs an AD_CLICK event for the inactive ad type before the native ShowInterstitial
        // receives the bool and the page type.
        ADEvent(AdType_INACTIVE, pageType, AD_CLICK);
        CallMethod("ShowInterstitial", state, pageType);

    }

	/// <summary>
	/// 检查支付是否成功
	/// </summary>
	public void CheckPay()
	{
       CallMethod("CheckPay");
	}

	/// <summary>
	/// 关闭广告
	/// </summary>
	public void CloseAd(int adType)
	{
		CallMethod("CloseAd", adType);
	}

	/// <summary>
    /// 关闭所有广告
    /// </summary>
    public void CloseAllAd()
    {
        CallMethod("CloseAllAd");
    }

        /// <summary>
        /// 支付接口
        /// </summary>
	public void Pay(string productid,string productname,string productdesc,int price)
	{
        CallMethod("Pay", productid, productname, productdesc, price);	
	}
       
    //兑换码兑换
	public void UseRedemptionCode(string redemptionCode)
	{
        CallMethod("UseRedemptionCode", redemptionCode);		
	}

	//开启插屏广告
	public void ShowInterstitial()
	{
	    CallMethod("ShowInterstitial");
	}

    //开启插屏广告 pageType 界面类型 home / main/ pause/ exit/ success/ failed/ gift/ end/ noaction/ free/ switchin
    public void ShowInterstitial(string pageType)
    {
        CallMethod("ShowInterstitial", pageType);
    }

	//开启插屏广告
	public void ShowInterstitial(string pageType, int adType, int customVal)
	{
		// Of the ShowInterstitial overloads, only this one logs an AD_SHOW event before the native
		// call.
		ADEvent(AdType_INTERSTITIAL, pageType, AD_SHOW);
        CallMethod("ShowInterstitial", pageType, adType, customVal);
	}

	//特殊的插屏广告 不属于任何界面类型的广告
	public void ShowSpecialInterstitial(bool isShowBefore, string pageType, int adType, int customVal)
	{
		CallMethod("ShowSpecialInterstitial", isShowBefore, pageType, adType, customVal);
	}

	//广告类型 2为Banner 广告
	//anchor  48上 80下
    public virtual void ShowBanner(int anchor, string pageType)
    {
        // Virtual so that a derived SDK can change how banners are shown. The base version logs
        // AD_SHOW and passes anchor and pageType through unchanged.
        ADEvent(AdType_BANNER, pageType, AD_SHOW);
        CallMethod("ShowBanner", anchor, pageType);
    }
   
    //获取点击市场的状态
    public bool  GetMarketState()
    {
        return CallMethod<bool>("GetMarketState");
    }

    //显示Unity的Toast
    public void ShowUnityTost(string content)
    {
        CallMethod("ShowUnityTost", content);
    }
   
    //关闭Banner广告
    public void HideBanner()
    {
        // Hiding a banner is a CloseAd call with AdType_BANNER (2), not a separate Java method.
        CallMethod("CloseAd", AdType_BANNER);
    }

	//是否有Banner广告
	public bool HasBanner(string pageType)
	{
		// The request event is tagged with pageType, but the Java HasBanner query receives no
		// arguments.
		ADEvent(AdType_BANNER, pageType, AD_REQUEST);
		return CallMethod<bool>("HasBanner");
	}

	//播放视频广告
	public void ShowVideo (bool state, string pageType)
	{
		ADEvent(AdType_VIDEO, pageType, AD_SHOW);
        CallMethod("ShowVideo", state, pageType);
	}

    //是否有视频
	public bool HasVideo (string pageType)
	{
		// Every availability check logs an AD_REQUEST event, even when no ad is shown afterwards.
		ADEvent(AdType_VIDEO, pageType, AD_REQUEST);
		return CallMethod<bool>("HasVideo",pageType);
	}

	//显示对方游戏
	public void ShowMore(string pageType)
	{
	    CallMethod("ShowMore", pageType);
	}

	//判断是否有对方游戏更多游戏
	public bool HasMore(string pageType)
	{
	    return CallMethod<bool>("HasMore",pageType);
	}

	//判断是否联网真实环境
	public bool IsTestEvn()
	{
	    // The Java method is named IsTestEnv, which differs from this wrapper's name.
	    return CallMethod<bool>("IsTestEnv");
	}

	/*原生广告 width*height为开发者想要的原生广告的大小，x y为控制中心点*/
	//pageType 界面类型 home / main/ pause/ exit/ success/ failed/ gift/ end/ noaction/ free/ switchin
	public void ShowNative(int width, int height, int x, int y, string pageType)
	{
	}

	//判断Native
	public bool HasNative(string pageType)
	{
	    return CallMethod<bool>("HasNative");
	}

	public void HideNative()
	{
	}

	//获取是否有奖励插屏
    //pageType 界面类型 home / main/ pause/ exit/ success/ failed/ gift/ end/ noaction/ free/ switchin
	public bool HasInterstitialGift(string pageType)
	{
	    return CallMethod<bool>("HasInterstitialGift",pageType);
	}

	//显示奖励插屏
	//pageType 界面类型 home / main/ pause/ exit/ success/ failed/ gift/ end/ noaction/ free/ switchin
	//customVal 瘾君子回调进来的customVal
	public void ShowGift(string pageType, int customVal)
	{
        CallMethod("ShowGift", pageType, customVal);
	}

    //检查广告状态(界面类型)
	public bool CheckCtrl(string key)
	{
	    return CallMethod<bool>("CheckCtrl", key);
	}

	//是否有插屏
    //pageType 界面类型 home / main/ pause/ exit/ success/ failed/ gift/ end/ noaction/ free/ switchin
	public bool HasInterstitial(string pageType)
	{
		ADEvent(AdType_INTERSTITIAL, pageType, AD_REQUEST);
		return  CallMethod<bool>("HasInterstitial", pageType);
	}

	public void TrackEvent(string key)
	{
	}

	//退出
	public void ShowExit()
	{
        CallMethod("ShowExit");
    }
	//市场
	//打开好评页面
	public bool CanShowMarket()
	{
		return CallMethod<bool>("CanShowMarket");
	}

	public void GotoMarket()
	{
        CallMethod("GotoMarket");
	}

	//推送通知设置标题 提醒内容
	public void SetNotificationText(string title, string longTimePass, string oneDayPass)
	{
	}
	//设置等级
	public void SetLevel(int level)
	{
	}
	//获取渠道名字
	public string GetChannelName ()
	{
	    return CallMethod<string>("GetChannelName");
	}

	/// <summary>
	/// Builds the id as channel_adType_pageType_adEvent; for example, channel "ch" with
	/// AdType_BANNER, "home" and AD_SHOW gives "ch_2_home_4". GetChannelName returns null off
	/// Android, which concatenation turns into an empty first part, giving "_2_home_4". Each event
	/// costs an extra Java call to read the channel.
	/// </summary>
	public void ADEvent(int adType, string eventType, int adEvent)
	{
		string eventId = GetChannelName () + "_" + adType + "_" + eventType + "_" + adEvent;
        // The id is sent through the manager's current SDK rather than this instance, so a
        // replacement set on CurLorroFenSdk receives the event.
        LorroFenSdkManager.Instance.CurLorroFenSdk.OnEvent(eventId);
	}
	//开始关卡
	public void StartLevel(string level)
	{
		CallMethod("StartLevel", level);
	}
	//没有完成n+1关卡
	public void FailLevel(string level)
	{
		CallMethod("FailLevel", level);
	}
	//完成n+1关卡
	public void FinishLevel(string level)
	{
		CallMethod("FinishLevel", level);
	}
	//玩家等级
	public void OnPlayerLevel(int level)
	{
		CallMethod("OnPlayerLevel", level);
	}
	//充值回调App
	public void Bonus(double coin, int trigger)
	{
		CallMethod("Bonus", coin, trigger);
	}
	//充值回调App
	public void Bonus(string id, int number, double price, int trigger)
	{
		CallMethod("Bonus", id, number, price, trigger);
	}
    //玩家使用购买的第n个物品
	public void Buy(string id, int number, double price)
	{
		CallMethod("Buy", id, number, price);
	}
	//玩家到达余额，使用虚拟资质
	public void Use(string id, int number, double price)
	{
		CallMethod("Use", id, number, price);
	}
	//事件统计
	public void OnEvent(string eventId)
	{
		CallMethod("OnEvent", eventId);
	}

	public void OnEvent(string eventId, Dictionary<string, string> dic)
	{
	   // The dictionary is first copied into a java.util.HashMap, because the Java OnEvent
	   // receives a map.
	   CallMethod("OnEvent", eventId, ToJavaHashMap(dic));
	}

	//事件统计带上Value
	public void OnEventValue (string eventId, Dictionary<string, string> dic, int value)
	{
		// Reuses the Java name OnEvent with an extra int argument; Java overload resolution picks
		// the variant.
		CallMethod("OnEvent", eventId, ToJavaHashMap(dic), value);
	}

	//dictionary转为javahashmap
	static AndroidJavaObject ToJavaHashMap(Dictionary<string, string> dic) 
	{
		// HashMap.put is looked up once by its JNI signature and reused for every entry.
		AndroidJavaObject map = new AndroidJavaObject("java.util.HashMap");
		IntPtr method = AndroidJNIHelper.GetMethodID(map.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
		// A single argument array is reused for each put, with each key and value wrapped as a
		// java.lang.String.
		object[] args = new object[2];
		foreach (KeyValuePair<string,string> current in dic) 
		{
			// The using blocks dispose the C# wrappers after each put; the Java map keeps its own
			// references to the strings.
			using (AndroidJavaObject k = new AndroidJavaObject("java.lang.String", current.Key))
			{
				using (AndroidJavaObject v = new AndroidJavaObject("java.lang.String", current.Value))
				{
					args[0] = k;
					args[1] = v;
					AndroidJNI.CallObjectMethod(map.GetRawObject(), method, AndroidJNIHelper.CreateJNIArgArray(args));
				}
			}
		}
		return map;
	}

    //按钮开关  "showLogin","showGet","showMarket","invokeInterstitial"
    public bool CanShowSwich(string swichType)
    {
       // Valid names are the SWICHTYPE_* constants above.
       return CallMethod<bool>("CanShowSwich", swichType);
    }

    //弹窗提示
    public bool ShowAdTip()
    {
      return   CallMethod<bool>("ShowAdTip");
    }

    //电话
    public void CallPhone(string number)
    {
        CallMethod("CallPhone", number);
    }

    //邮件
    public void OpenEmail()
    {
        CallMethod("OpenEmail");
    }

    //跳转QQ
    public bool SkipQQ(string number)
    {
      return  CallMethod<bool>("SkipQQ",number);
    }

    /// <summary>
    /// 一键开服开启的内容
    /// </summary>
    /// <returns></returns>
    public bool IncludeAd()
    {
       return CallMethod<bool>("IncludeAd");
    }
}
