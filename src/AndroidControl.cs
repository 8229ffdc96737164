/*
 * Sends ad, analytics and payment calls to the current Android activity, or simulates them on
 * other platforms. Each public call first logs its method and id. On Android it passes the id, and
 * any parameter, to the activity method of the same name. On other platforms it answers from the
 * switches table that the constructor parses. An interstitial switch query stores its x,y pair in
 * serversMessage, where the ad code reads it back, while a string query hands the raw switch text
 * to its callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameUtilitySpace;

/// <summary>
/// 广告、埋点、支付的安卓接口。在安卓上通过 AndroidJavaClass 调用当前 Activity 的同名方法；
/// 不在安卓上时（没有广告SDK）按看完广告处理：激励视频算看完（先完成再关闭），插页算已展示，
/// 埋点只打日志，支付不会成功；广告开关信息来自环境变量 GAME_AD_SWITCHES
/// （如 "level_up=2,3;half_shop=5,3"），没有设置时收不到。
/// </summary>
public class AndroidControl : ControlsBase<AndroidControl>
{
    public delegate void Callback();
    public delegate void Callback_str(string str);

    /// <summary>
    /// 服务器下发的插页开关：x 开启关卡，y 播放间隔。没收到的开关读作 (0,0)，y 为 0 时不弹插页。
    /// </summary>
    public ServersMessage serversMessage = new ServersMessage();

    /// <summary>
    /// 去广告生效时的回调
    /// </summary>
    public Callback AdNoAdCallback;

    /// <summary>
    /// The indexer is declared with new, so reading a missing key through a ServersMessage
    /// reference gives a default Vector2 of (0,0) instead of throwing KeyNotFoundException. Only
    /// lookups through a ServersMessage-typed reference get this behaviour.
    /// </summary>
    public class ServersMessage : Dictionary<string, Vector2>
    {
        public new Vector2 this[string key]
        {
            get
            {
                Vector2 v;
                TryGetValue(key, out v);
                return v;
            }
            set { base[key] = value; }
        }
    }

    /// <summary>
    /// 不在安卓上时广告服务器对各开关的回答：key -> "x,y"
    /// </summary>
    private readonly Dictionary<string, string> switches = new Dictionary<string, string>();

    public AndroidControl()
    {
        // Example: "level_up=2,3;half_shop=5,3" gives switches["level_up"] = "2,3" and
        // switches["half_shop"] = "5,3". A pair that does not split into exactly two parts on '='
        // is skipped, and a repeated key keeps its last value.
        string setting = Environment.GetEnvironmentVariable("GAME_AD_SWITCHES");
        if (string.IsNullOrEmpty(setting))
        {
            return;
        }
        foreach (string pair in setting.Split(';'))
        {
            string[] keyValue = pair.Split('=');
            if (keyValue.Length == 2)
            {
                switches[keyValue[0].Trim()] = keyValue[1].Trim();
            }
        }
    }

    private static bool IsAndroid
    {
        get { return Application.platform == RuntimePlatform.Android; }
    }

    /// <summary>
    /// 调用当前 Activity 的方法；出错只打日志
    /// </summary>
    private static void CallActivity(string method, params object[] args)
    {
        try
        {
            // The activity is looked up again on every call. Any exception, such as a missing Java
            // method, is only logged and is not passed on to the caller.
            AndroidJavaClass jclUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = jclUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call(method, args);
        }
        catch (Exception e)
        {
            Debug.LogError("CallAndroid " + method + ": " + e.Message);
        }
    }

    /// <summary>
    /// 插页、开屏、banner 等：不在安卓上时算已展示
    /// </summary>
    public void CallAndroidFunc(string method, string id, Callback succ, Callback fail)
    {
        CallAndroidFunc(method, id, succ, null, fail);
    }

    public void CallAndroidFunc(string method, string id, Callback succ, Callback close, Callback fail)
    {
        Debug.Log("CallAndroidFunc " + method + " " + id);
        // On Android only method and id reach the activity, and this method returns without
        // invoking succ, close or fail itself.
        if (IsAndroid)
        {
            CallActivity(method, id);
            return;
        }
        // 查询插页开关（AdControl.GetADMsg）：把设置里的 x,y 存进 serversMessage
        string text;
        // Example: with "level_up=2,3", a GetInitADInfo query for "level_up" stores (2,3). A part
        // that is not an integer becomes 0. An id that is not in the switches leaves
        // serversMessage as it was, so that id still reads (0,0).
        if (method == "GetInitADInfo" && switches.TryGetValue(id, out text))
        {
            string[] xy = text.Split(',');
            if (xy.Length == 2)
            {
                serversMessage[id] = new Vector2(TryParseExtension.TryParseInt(xy[0]), TryParseExtension.TryParseInt(xy[1]));
            }
        }
        // succ runs before close, so a rewarded video counts as completed before its close handler
        // runs.
        if (succ != null)
        {
            succ();
        }
        if (close != null)
        {
            close();
        }
    }

    /// <summary>
    /// 激励视频：不在安卓上时算看完，先完成再关闭
    /// </summary>
    public void CallAndroidFunc4RW(string method, string id, Callback complete, Callback close, Callback fail)
    {
        // Rewarded videos take the same path as other ads, passing complete in the succ position.
        CallAndroidFunc(method, id, complete, close, fail);
    }

    /// <summary>
    /// 埋点
    /// </summary>
    public void CallAndroidOnEvent(string method, string id, string para)
    {
        Debug.Log("CallAndroidOnEvent " + method + " " + id + " " + para);
        if (IsAndroid)
        {
            CallActivity(method, id, para);
        }
    }

    /// <summary>
    /// 去广告：要付费，不在安卓上时不会成功
    /// </summary>
    public void CallAndroidNoAdFunc(string method, string id, Callback succ)
    {
        CallAndroidBuyFunc(method, id, succ);
    }

    /// <summary>
    /// 支付：不在安卓上时不会成功，不回调
    /// </summary>
    public void CallAndroidBuyFunc(string method, string id, Callback succ)
    {
        Debug.Log("CallAndroidBuyFunc " + method + " " + id);
        if (IsAndroid)
        {
            CallActivity(method, id);
        }
    }

    /// <summary>
    /// 查询字符串信息（如插页开关）：安卓返回的字符串交给回调，不在安卓上时交出设置里这个 key 的文字
    /// </summary>
    public void CllAnroididFunc(string method, string key, Callback_str callback)
    {
        Debug.Log("CllAnroididFunc " + method + " " + key);
        // Off Android the raw "x,y" text is handed over without parsing. Nothing is called when
        // the key is unknown or the callback is null.
        if (!IsAndroid)
        {
            string text;
            if (callback != null && switches.TryGetValue(key, out text))
            {
                callback(text);
            }
            return;
        }
        try
        {
            AndroidJavaClass jclUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = jclUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            // A null or empty reply from the Java side is dropped without calling back.
            string message = currentActivity.Call<string>(method, key);
            if (callback != null && !string.IsNullOrEmpty(message))
            {
                callback(message);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("CllAnroididFunc " + method + ": " + e.Message);
        }
    }
}
