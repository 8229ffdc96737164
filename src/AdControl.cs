/*
 * Routes game ad, purchase, remove-ads and analytics requests from Unity code to the Android
 * bridge ControlsBase<AndroidControl>.Instance, passing a command name string, an id and optional
 * callbacks. Start runs Init once. On the very first launch it then saves the first-play flag as
 * false and sends ShowFirst. On later launches with GameAwake's KeyAd set, it asks for the splash
 * ad instead. Interstitials are first filtered through InitKeyMgr, which counts requests per key,
 * while rewarded videos go straight to the bridge. Instance is assigned in Awake, so other code
 * must not read it before that.
 */
using UnityEngine;
using GameUtilitySpace;

/// <summary>
/// AD提供给外部调用的库
/// </summary>
public class AdControl : MonoBehaviour
{
    /// <summary>
    /// Holds the most recently awakened component. InitKeyMgr reaches this class through it, so it
    /// must be set before InitKeyMgr.Instance is first read.
    /// </summary>
    public static AdControl Instance;


    /// <summary>
    /// Keeps InitAdSDK to a single run per component, while the GetADMsg queries below repeat on
    /// every Init call.
    /// </summary>
    bool IsInit = false;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        Init();


        // The flag is cleared and saved before ShowFirst is sent, so only the first launch takes
        // this branch and never gets the splash ad.
        if (GameData.Dynamic.keyFirstPlay)
        {
            //设置为不是首次玩
            GameData.Dynamic.keyFirstPlay = false;
            GameData.Dynamic.SaveFirstPlay();
            //打开首次玩屏蔽
            SetFirstPlay();
        }
        else //不是首次玩播放开屏试试 
        {
            if (GameAwake.Instance.KeyAd)
            {
                ShowSplash("splash");
            }
        }
    }

    public string mPlacementId_interstitial_all = "YOUR_INTERSTITIAL_PLACEMENT_ID";
    public string mPlacementId_rewardvideo_all = "YOUR_REWARDVIDEO_PLACEMENT_ID";
    public string mPlacementId_native_all = "YOUR_NATIVE_PLACEMENT_ID";

    private bool IsshowInitAD = true;



    public void Init()
    {
        if (!IsInit)
        {
            IsInit = true;
            InitAdSDK();
        }
        // Asks the Android side for switch info on six named placements; no reply callback is
        // passed, so nothing is stored here.
        if (GameAwake.Instance.KeyAd)
        {
            GetADMsg("level_fail");
            GetADMsg("half_quicken");
            GetADMsg("half_shop");
            GetADMsg("half_zp");
            GetADMsg("half_qd");
            GetADMsg("level_win");
        }
    }

    private void InitAdSDK()
    {

    }

    


    #region  广告接口

    /// <summary>
    /// 关闭广告接口
    /// </summary>
    public void ShowNoAd(string id, AndroidControl.Callback succ)
    {
        // Forwards the remove-ads command with the caller's success callback; the result arrives
        // only through the bridge.
        ControlsBase<AndroidControl>.Instance.CallAndroidNoAdFunc("noAd", id, succ);
    }

    /// <summary>
    /// 弹出支付接口
    /// </summary>
    /// <param name="id"></param>
    /// <param name="succ"></param>
    public void BuyItem(string id, AndroidControl.Callback succ)
    {
        ControlsBase<AndroidControl>.Instance.CallAndroidBuyFunc("buyItem", id, succ);
    }

    public void SetNoAd(AndroidControl.Callback succ)
    {

        // Replaces any callback stored earlier on the bridge; nothing is invoked here.
        ControlsBase<AndroidControl>.Instance.AdNoAdCallback = succ;
    }

    /// <summary>
    /// 获取插页广告开启信息
    /// </summary>
    /// <param name="message"></param>
    public void GetInitADSwithInfo(string initKey, AndroidControl.Callback_str message)
    {
        // The Android reply arrives as a string through message; InitKeyMgr reads the character at
        // index 0 as the level and the one at index 2 as the interval.
        ControlsBase<AndroidControl>.Instance.CllAnroididFunc("GetInitADInfo", initKey, message);
    }

    /// <summary>
    /// 播放插页广告
    /// </summary>
    public void ShowIntAd(string id, AndroidControl.Callback succ = null, AndroidControl.Callback fail = null)
    {
        Debug.Log("广告插页:" + id);

        //1根据初始化中的insertInfo数据表进行控制插页开关是否打开
        if (!InitKeyMgr.Instance.IsCouldPlayInit(id, GameData.Dynamic.Level))
        {
            // When the key is filtered, fail runs once, synchronously, and succ is never called.
            // The check itself also advances that key's request counter, so each call changes
            // later results.
            if (fail != null)
            {
                fail();
            }

            Debug.Log("插页广告被过滤");
            return;
        }

        Debug.Log("插页被播放:" + id);
        // Reached only when InitKeyMgr allows the key; succ or fail then come back from the
        // bridge.
        ControlsBase<AndroidControl>.Instance.CallAndroidFunc("showIntAd", id, succ, fail);
    }

    /// <summary>
    /// 设置首次游戏不显示广告
    /// </summary>
    public void SetFirstPlay()
    {
        // Sent with an empty id and no callbacks, as HideBanner is below.
        ControlsBase<AndroidControl>.Instance.CallAndroidFunc("ShowFirst", "", null, null);
    }

    /// <summary>
    /// 播放开屏广告
    /// </summary>
    /// <param name="id"></param>
    public void ShowSplash(string id)
    {
        Debug.LogWarning("广告:开屏" + id);
        ControlsBase<AndroidControl>.Instance.CallAndroidFunc("showSplashAd", id, null, null);
    }

    public void ShowBanner(string id)
    {
        Debug.LogWarning("广告:banner" + id);
        // Uses the five-argument CallAndroidFunc overload with three null callbacks.
        ControlsBase<AndroidControl>.Instance.CallAndroidFunc("showBanner", id, null, null, null);


        Debug.Log("ShowBanner " + id);
    }

    public void HideBanner()
    {
        ControlsBase<AndroidControl>.Instance.CallAndroidFunc("hideBanner", "", null, null);
    }

    /// <summary>
    /// 视频广告
    /// </summary>
    /// <param name="id"></param>
    /// <param name="complete"></param>
    /// <param name="close"></param>
    /// <param name="fail"></param>
    public void ShowRwAd(string id, AndroidControl.Callback complete, AndroidControl.Callback close = null, AndroidControl.Callback fail = null)
    {
        Debug.Log("广告视频:" + id);
        // Rewarded videos are not gated by InitKeyMgr; complete, close and fail all go to the
        // bridge's rewarded entry point.
        ControlsBase<AndroidControl>.Instance.CallAndroidFunc4RW("showRwAd", id, complete, close, fail);
    }



    /// <summary>
    /// 记录事件
    /// </summary>
    /// <param name="id"></param>
    public void RecordEvent(string id, string para)
    {
        if (GameAwake.Instance.KeyAd)
        {
            // The event reaches Android only when KeyAd is on, but UMCheck.SaveUmeng below runs
            // every time.
            ControlsBase<AndroidControl>.Instance.CallAndroidOnEvent("umengOnEvent", id, para);
        }
        UMCheck.SaveUmeng(id, para);
    }



    public void GetADMsg(string key)
    {
        // Same command as GetInitADSwithInfo, but without a reply callback.
        ControlsBase<AndroidControl>.Instance.CallAndroidFunc("GetInitADInfo", key, null, null, null);
    }


    #endregion
}
