/*
 * Exposes the share-bonus data to the UI. A lazily created singleton owns one GameShareRed and
 * copies its today and last figures into static ReactiveProperty fields that panels subscribe to.
 * Because the constructor builds GameShareRed, the first access to Instance triggers loading, the
 * day rollover and the save. Only PlayerShareBonus is refreshed afterwards, by
 * AddPlayerShareBonus; the other properties keep their startup values. The query methods read the
 * stored snapshots directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using GameModule.ShareBonus;

/// <summary>
/// 红包分红数据通知UI
/// </summary>
public class GameShareRedInfoSender
{
    static GameShareRedInfoSender mInstance;

    GameShareRed mGameShareRed;

    public static GameShareRedInfoSender Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GameShareRedInfoSender();
            }
            return mInstance;
        }
    }

    #region 通知UI的数据
    /// <summary>
    /// Static fields start at 0 and hold that value for any subscriber until Instance is first
    /// accessed and the constructor assigns the loaded data.
    /// </summary>
    public static ReactiveProperty<int> PlayerShareBonus = new ReactiveProperty<int>();
    public static ReactiveProperty<float> YesterdayAllEarn = new ReactiveProperty<float>();
    public static ReactiveProperty<float> HistoryAllEarn = new ReactiveProperty<float>();
    public static ReactiveProperty<float> TodayAllEarn = new ReactiveProperty<float>();
    public static ReactiveProperty<int> AllShareParts = new ReactiveProperty<int>();
    public static ReactiveProperty<int> LastAllShareParts = new ReactiveProperty<int>();
    public static ReactiveProperty<int> TodayCreatParts = new ReactiveProperty<int>();
    #endregion

    public GameShareRedInfoSender()
    {
        mGameShareRed = new GameShareRed();

        PlayerShareBonus.Value = mGameShareRed.mShareInfoMgr.TodayInfo.PlayerShareBonus;
        YesterdayAllEarn.Value = mGameShareRed.mShareInfoMgr.TodayInfo.YesterdayAllEarn;
        HistoryAllEarn.Value = mGameShareRed.mShareInfoMgr.TodayInfo.HistoryAllEarn;
        TodayAllEarn.Value = mGameShareRed.mShareInfoMgr.TodayInfo.TodayAllEarn;
        AllShareParts.Value = mGameShareRed.mShareInfoMgr.TodayInfo.AllRewardParts;
        LastAllShareParts.Value = mGameShareRed.mShareInfoMgr.LastInfo.AllRewardParts;
        TodayCreatParts.Value = mGameShareRed.mShareInfoMgr.TodayInfo.TodayCreatParts;

        // A ReactiveProperty pushes its current value on subscribe, so this logs the loaded count
        // at once and again on every change.
        PlayerShareBonus.Subscribe(value =>
        {
            Debug.Log("当亲用户拥有的分红数:" + value);
        });
    }

    public void Init()
    {

    }

    //增加玩家分红数
    public void AddPlayerShareBonus(int adds)
    {
        mGameShareRed.AddShareQualification(adds);
        PlayerShareBonus.Value = mGameShareRed.mShareInfoMgr.TodayInfo.PlayerShareBonus;
    }

    //今日分红列表
    public List<ShareBonusPlayerInfo> GetShareList()
    {
        // Returns the stored list itself, so changes by a caller alter today's data.
        return mGameShareRed.mShareInfoMgr.TodayInfo.ListInfos;
    }

    //今日是否可以领取分红奖励
    public bool IsCounldGetShareReward()
    {
        // Stays true until GetShareReward is called, and the next day's rollover makes it true
        // again.
        return !mGameShareRed.mShareInfoMgr.TodayInfo.isHadGetReward;
    }

    //昨日玩家拥有的分红数
    public int GetLastDayPlayerHaveBonus()
    {
        if (mGameShareRed.mShareInfoMgr.LastInfo.PlayerInfo == null)
        {
            return 0;
        }
        return mGameShareRed.mShareInfoMgr.LastInfo.PlayerInfo.ShareBonus;
    }

    //领取分红奖励
    public void GetShareReward()
    {
        mGameShareRed.UpdateTodayGetShareReward(true);
    }
}
