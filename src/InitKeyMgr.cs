/*
 * Gates interstitials per placement key. The first read of Instance runs the constructor, which
 * requests switch info for six keys through AdControl, one every 0.3 seconds, and stores each
 * reply's level threshold and interval. The constructor also shows an interstitial for a random
 * key whenever Space is pressed. IsCouldPlayInit allows any key with no stored info, blocks keys
 * below their level, and otherwise allows one in every playDis requests.
 */
using UnityEngine;
using UniRx;
using System.Collections.Generic;
using System;
using LitJson;
using GameUtilitySpace;

/// <summary>
/// 插页开关管理
/// </summary>
public class InitKeyMgr
{
    private static InitKeyMgr mInstance;

    public static InitKeyMgr Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new InitKeyMgr();

            }
            return mInstance;
        }
    }

    public void Init()
    {

    }

    public InitKeyMgr()
    {
        SenderDataToServer();

        Observable.EveryUpdate().Subscribe(_ =>
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                // Integer Random.Range excludes the upper bound, so the index is 0 to 5.
                var key = mInitkeys[UnityEngine.Random.Range(0, mInitkeys.Length)];
                AdControl.Instance.ShowIntAd(key, () => { }, () => { });
            }
        });

    }

    private string[] mInitkeys = new string[] { "game_awaken",
        "exit_game", "level_up", "home", "new_car", "person_level_up" };
    /// <summary>
    /// 逐个获取插页开关信息
    /// </summary>
    private void SenderDataToServer()
    {
        var index = 0;
        // After the sixth tick the interval keeps firing but returns at once.
        Observable.Interval(TimeSpan.FromSeconds(0.3f)).Subscribe(_ =>
        {
            if (index >= mInitkeys.Length)
            {
                return;
            }
            var key = mInitkeys[index];
            index += 1;
            AdControl.Instance.GetInitADSwithInfo(key, message =>
            {
                // A reply shorter than three characters makes Substring throw. For example, "3,2"
                // gives LV 3 and playDis 2, and the character at index 1 is ignored.
                int LV = TryParseExtension.TryParseInt(message.Substring(0, 1));
                int playDis = TryParseExtension.TryParseInt(message.Substring(2, 1));
                Debug.Log(string.Format("插页id:{0}---开启关卡:{1}---播放间隔:{2}", key, LV, playDis));


                // Requests starts equal to playDis, so the first request at or above the level
                // plays at once.
                mDic_InitSwithInfo.AddData(key, new InitSwitchInfo()
                {
                    Requests = playDis,
                    LV = LV,
                    playDis = playDis,
                });
            });
        });
    }

    Dictionary<string, InitSwitchInfo> mDic_InitSwithInfo = new Dictionary<string, InitSwitchInfo>();

    /// <summary>
    /// 检测是否可以播放
    /// </summary>
    /// <param name="initKey"></param>
    /// <param name="playingLv"></param>
    public bool IsCouldPlayInit(string initKey, int playingLv)
    {
        var couldplay = false;
        var data = mDic_InitSwithInfo.TryGet(initKey);
        //没有数据表示没有被屏蔽
        if (data == null)
        {
            // Keys without a stored reply, including every key before replies arrive, are always
            // allowed.
            return true;
        }
        Debug.LogError(initKey + ":" + data.Requests);
        // A level block leaves Requests unchanged.
        if (data.LV > playingLv)
        {
            couldplay = false;
        }
        else
        {
            // With playDis 2: Requests 2 plays and resets to 1; the next request sees 1, becomes 2
            // and is blocked; the one after plays. With playDis 0 or 1, every request plays.
            if (data.Requests >= data.playDis)
            {
                data.Requests = 1;
                mDic_InitSwithInfo[initKey] = data;
                couldplay = true;
            }
            else
            {
                data.Requests++;
                mDic_InitSwithInfo[initKey] = data;
                couldplay = false;
            }
        }


        Debug.LogError("是否允许播放插页:" + couldplay + "///" + initKey + ":" + data.Requests);
        return couldplay;
    }

    /// <summary>
    /// Per-key switch record: LV is the threshold compared with playingLv, playDis the interval,
    /// and Requests the counter that IsCouldPlayInit advances.
    /// </summary>
    public class InitSwitchInfo
    {
        public int LV;//开启等级
        public int Requests;//请求次数
        public int playDis;//播放间隔
    }


}
