/*
 * Central singleton that owns the current ILorroFenSdk, creates the persistent callback object,
 * and keeps the delegates to run when native results come back. Show methods store their success
 * or failure delegates and the page type in shared fields before calling the SDK.
 * LorroFenSdkCallback later calls the Invoke methods, which run whichever delegates were stored
 * last, so a second show before the first result arrives replaces the first show's callbacks. The
 * interstitial overload with onClosed also throttles repeat requests per customVal using
 * Time.time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LorroFenSdkManager
{
	/// <summary>
	/// Global switch read by both LorroFenSdk.CallMethod helpers; setting it false turns every
	/// native call into a no-op.
	/// </summary>
	public static bool ENABLE = true;

	/// <summary>
	/// customVal codes sent with native calls and returned in callbacks. Several Invoke methods
	/// quit the app when customVal equals INTERSECT_CUSTOM_EXIT (1), a value none of these four
	/// uses.
	/// </summary>
	public static int CUSTOM_ADDMONEY_TYPE = 0;		//加钱的类型
	public static int CUSTOM_REVIVE_TYPE = 2;		//复活
	public static int CUSTOM_FREEBIKE_TYPE = 3;		//免费游戏
	public static int CUSTOM_LUCKY_TYPE = 4;		//幸运转盘

	public static int INTERSECT_CUSTOM_EXIT = 1;	//退出
	public static int INTERSECT_CUSTOM_FIRST = 2;	//第一次
	public static int INTERSECT_CUSTOM_STARTLEVEL = 3; //开始游戏
	public static int INTERSECT_CUSTOM_PAUSE = 4;		//暂停游戏
	public static int INTERSECT_CUSTOM_ENDLEVEL = 5;	//结束游戏

    #region Instance
    private static LorroFenSdkManager _instance = null;
    ILorroFenSdk _curLorroFenSdk;

	/// <summary>
	/// Time.time when the manager was built; the throttle uses it to separate the first 240 seconds
	/// from later play.
	/// </summary>
	float _startTime;

	/// <summary>
	/// Time.time of the last interstitial request for each customVal, updated when the request is
	/// made.
	/// </summary>
	Dictionary<int, float> _mapIntesectTime = new Dictionary<int, float>();

	Action<int> _onCallback;	//普通插屏回调

	Action<int> _onIntersectCallback; //插屏奖励回调

	Action<int> _lorrofenSuccCallback; //视频成功回调

	Action<int> _yunbufaidCallback; //视频失败回调

    /// <summary>
    /// Page type of the last video or interstitial shown, used to tag the finish or click event
    /// logged when its callback arrives.
    /// </summary>
    string eventType = string.Empty;//播放广告的界面类型

    private static readonly object _lock = new object();

    public static LorroFenSdkManager Instance
    {
        get
        {
            // The inner test under the lock stops two threads that both saw null from each
            // building a manager and its callback object.
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new LorroFenSdkManager();
                        // Init runs before the getter returns, so the SDK and the Global object
                        // exist before any caller uses them.
                        _instance.Init();
                    }
                }
            }
            return _instance;
        }
    }
    #endregion

    public void Build()
    {

    }

    void Init()
	{
		//唯一实例存在
		_startTime = Time.time;
		_curLorroFenSdk = new LorroFenSdk();
		_curLorroFenSdk.Init();
		//动态产生父物体，保证回调唯一性
		GameObject _aObject = new GameObject("Global");
		UnityEngine.Object.DontDestroyOnLoad(_aObject);
		_aObject.AddComponent<LorroFenSdkCallback>();
	}

	public ILorroFenSdk CurLorroFenSdk    
    {
		get
		{
			return _curLorroFenSdk;
		}
		set
		{
			_curLorroFenSdk = value;
		}
    }

    /// <summary>
    /// customVal 回调
    /// type 回调的类型 1视频 2插屏
    /// </summary>
    /// <param name="customVal"></param>
    public void InvokeVideoSuccCallback(int customVal,int type=0)
	{
        // Type 1 logs a video AD_FINISH and type 2 an interstitial AD_CLICK, each tagged with the
        // stored eventType; the default 0 logs nothing.
        if (type==1)
        {
            CurLorroFenSdk.ADEvent(LorroFenSdk.AdType_VIDEO,eventType,LorroFenSdk.AD_FINISH);
        }

        if (type == 2)
        {
            CurLorroFenSdk.ADEvent(LorroFenSdk.AdType_INTERSTITIAL, eventType, LorroFenSdk.AD_CLICK);
        }


        Debug.Log("zeus----------InvokeLorrofenSuccCallback");

        // The stored delegate is not cleared after it runs, so a later result with no new show
        // call reuses it.
        if (_lorrofenSuccCallback!=null)
        {
            _lorrofenSuccCallback(customVal);
        }

        // A customVal of INTERSECT_CUSTOM_EXIT (1) ends the app after the callback has run.
        if (customVal == INTERSECT_CUSTOM_EXIT)
        {
            Application.Quit();
        }
    }

    public void InvokeYunbufailCallback(int customVal)
    {
        if (_yunbufaidCallback != null)
        {
            _yunbufaidCallback(customVal);
        }

        if (customVal == INTERSECT_CUSTOM_EXIT)
        {
            Application.Quit();
        }
    }

	public void InvokeCallback(int customVal)
	{
        if (_onCallback != null)
        {
            _onCallback(customVal);
        }
	}

	public void InvokeIntersectCallback(int customVal)
	{
        if (_onIntersectCallback != null)
        {
            _onIntersectCallback(customVal);
        }

        if (customVal == INTERSECT_CUSTOM_EXIT)
        {
            Application.Quit();
        }
    }
    //内购成功购买回调
	public void InvokePayCallback(int customVal)
	{
        if (_lorrofenSuccCallback != null)
        {
            _lorrofenSuccCallback(customVal);
        }

	}
    //检测支付回调
    public void InvokeCheckPayCallback(int customVal)
    {
        if (_lorrofenSuccCallback != null)
        {
            _lorrofenSuccCallback(customVal);
        }

    }

    //兑换成功
    public void InvokeUseRedemptionCodeSucc(int customVal)
    {
        if (_lorrofenSuccCallback != null)
        {
            _lorrofenSuccCallback(customVal);
        }
    }

    //兑换失败
    public void InvokeUseRedemptionCodeFail(int customVal)
    {
        if (_yunbufaidCallback != null)
        {
            _yunbufaidCallback(customVal);
        }
    }

    #region 相关方法
    /// <summary>
    /// 击败关卡,前往市场给予奖励
    /// </summary>
	public void LorroFenGotoMarket(Action<int> succ)
	{
		// Stores succ as the shared success delegate before opening the market, replacing any
		// earlier one.
		_lorrofenSuccCallback = succ;
		_curLorroFenSdk.GotoMarket();
	}

	/// <summary>
	/// 点击弹出广告，视频播放完回调
	/// </summary>
	public void ShowLorroFenVideo(string pageType, bool state = false,Action<int> onFinish = null)
	{
		_lorrofenSuccCallback = onFinish;
        eventType = pageType;
        _curLorroFenSdk.ShowVideo(state, pageType);
	}

	/// <summary>
	/// 开关广告 广告投放策略？
	/// </summary>
	public void ShowInterstitial(bool noad,string pageType,int adtype,int customVal,Action<int> succ, Action<int> fail)
	{
		// With noad true, no ad is shown and fail runs at once with customVal, so the caller gets
		// a result without a native round trip.
		if (!noad)
		{
			_lorrofenSuccCallback = succ;
            _yunbufaidCallback = fail;
            eventType = pageType;
            _curLorroFenSdk.ShowInterstitial(pageType, adtype, customVal);
		}
		else
		{
			if (fail != null)
			{
				fail(customVal);
			}
		}
	}

	/// <summary>
	/// 开关广告 广告投放策略？
	/// </summary>
	public void ShowInterstitial(bool noad, string pageType,int adtype,int customVal, Action<int> onClosed)
	{
		if (!noad)
		{
			// The first request for a customVal always shows an ad. Later requests show one only
			// if more than 90 seconds have passed since that customVal's last request during the
			// manager's first 240 seconds, or more than 120 seconds after that. For example, with
			// the manager built at t=0, a request at t=195 after one at t=100 shows (95 > 90). A
			// request at t=250 after one at t=200 is skipped (50 ≤ 120), and onClosed runs at
			// once.
			if (_mapIntesectTime.ContainsKey(customVal))
			{
				if (Time.time - _startTime > 240)
				{
					if (Time.time - _mapIntesectTime[customVal] > 120)
					{
						// onClosed fills both the interstitial and success slots, so either
						// InvokeIntersectCallback or InvokeVideoSuccCallback can deliver it.
						_onIntersectCallback = onClosed;
						_lorrofenSuccCallback = onClosed;
						// The time is stamped when the ad is requested, not when it closes.
						_mapIntesectTime[customVal] = Time.time;
						_curLorroFenSdk.ShowInterstitial(pageType, adtype, customVal);
					}
					else
					{
						if (onClosed != null)
						{
							onClosed(customVal);
						}
					}
				}
				else
				{
					if (Time.time - _mapIntesectTime[customVal] > 90)
					{
						_onIntersectCallback = onClosed;
						_lorrofenSuccCallback = onClosed;
						_mapIntesectTime[customVal] = Time.time;
						_curLorroFenSdk.ShowInterstitial(pageType, adtype, customVal);
					}
					else
					{
						if (onClosed != null)
						{
							onClosed(customVal);
						}
					}
				}
			}
			else
			{
				_onIntersectCallback = onClosed;
				_lorrofenSuccCallback = onClosed;
				_mapIntesectTime[customVal] = Time.time;
				_curLorroFenSdk.ShowInterstitial(pageType, adtype, customVal);	
			}
        }
		else
		{
			if (onClosed != null)
			{
				onClosed(customVal);
			}
		}
	}
    #endregion
}
