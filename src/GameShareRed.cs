/*
 * Keeps the share-bonus state as two ShareInfo snapshots, one for today and one for the previous
 * day, loaded from and saved to SaveGame under one key. The constructor loads them and advances
 * the login-day record. When that record flags a new calendar day, it copies today's figures into
 * LastInfo and regenerates today's earnings, part counts and ranked list, mostly from
 * UnityEngine.Random. Each regeneration step reads fields written by an earlier one. Later calls
 * raise the player's qualification or mark the daily reward as taken, and each change is saved at
 * once.
 */
using BayatGames.SaveGamePro;
using System.Collections.Generic;
using UnityEngine;
using System;
using GameModule.ShareBonus;

/// <summary>
/// 游戏内红包分红系统
/// </summary>
public class GameShareRed : IGameShareRed
{

    #region 通知UI的功能

    public ShareInfoMgr mShareInfoMgr { get; set; }

    #endregion

    #region 生命周期
    public GameShareRed( )
    {
        LoadData();

        // Creates the login record on first run. On a later calendar day it raises IsUpdateDate,
        // which selects the rollover branch below.
        AddPlayerLoginDays();
        if (mShareInfoMgr.TodayInfo.LoginDaysInfo.IsUpdateDate)
        {
            //更新数据
            Debug.Log(">>>>>>>>更新红包分红数据");

            //这里需要将昨日的数据拷贝到lastinfo中
            //今日的数据进行更新
            mShareInfoMgr.LastInfo.YesterdayAllEarn = mShareInfoMgr.TodayInfo.YesterdayAllEarn;
            // These are copied before today's values are replaced, because the regeneration steps
            // below read LastInfo.
            mShareInfoMgr.LastInfo.HistoryAllEarn = mShareInfoMgr.TodayInfo.HistoryAllEarn;
            mShareInfoMgr.LastInfo.TodayAllEarn = mShareInfoMgr.TodayInfo.TodayAllEarn;
            mShareInfoMgr.LastInfo.AllRewardParts = mShareInfoMgr.TodayInfo.AllRewardParts;
            mShareInfoMgr.LastInfo.TodayCreatParts = mShareInfoMgr.TodayInfo.TodayCreatParts;

            mShareInfoMgr.LastInfo.LoginDaysInfo = new PlayerLoginGameDay();
            if(mShareInfoMgr.TodayInfo.LoginDaysInfo!=null)
            {
                // Copied field by field into new objects, so later changes to TodayInfo's objects
                // leave yesterday's copy as it was.
                mShareInfoMgr.LastInfo.LoginDaysInfo = new PlayerLoginGameDay();
                mShareInfoMgr.LastInfo.LoginDaysInfo.LoginDays = mShareInfoMgr.TodayInfo.LoginDaysInfo.LoginDays;
                mShareInfoMgr.LastInfo.LoginDaysInfo.LastLoginTime = mShareInfoMgr.TodayInfo.LoginDaysInfo.LastLoginTime;
                mShareInfoMgr.LastInfo.LoginDaysInfo.IsUpdateDate = mShareInfoMgr.TodayInfo.LoginDaysInfo.IsUpdateDate;
            }

            if (mShareInfoMgr.TodayInfo.PlayerInfo!=null)
            {
                mShareInfoMgr.LastInfo.PlayerInfo = new ShareBonusPlayerInfo();
                mShareInfoMgr.LastInfo.PlayerInfo.Avatar = mShareInfoMgr.TodayInfo.PlayerInfo.Avatar;
                mShareInfoMgr.LastInfo.PlayerInfo.ID = mShareInfoMgr.TodayInfo.PlayerInfo.ID;
                mShareInfoMgr.LastInfo.PlayerInfo.ShareBonus = mShareInfoMgr.TodayInfo.PlayerInfo.ShareBonus;
            }
            // Yesterday's qualification later becomes the lowest bonus TodayShareList generates
            // after the first login day.
            mShareInfoMgr.LastInfo.PlayerShareBonus = mShareInfoMgr.TodayInfo.PlayerShareBonus;
            
            //重新设置今日的数据
            TodayAllEarn();
            // TodayAllEarn must run before AllRewardParts, which scales today's earnings.
            // AllRewardParts must run before TodayShareList, which caps the list total at
            // TodayCreatParts.
            YesterdayAllEarn();
            AllHistoryEarn();
            AllRewardParts();
            TodayShareList(20);
            //玩家资质信息不需要进行更新

            mShareInfoMgr.TodayInfo.LoginDaysInfo.IsUpdateDate = false;//将日期更新置为false
            // A new day reopens the daily reward; UpdateTodayGetShareReward(true) closes it again.
            mShareInfoMgr.TodayInfo.isHadGetReward = false;
            Debug.Log("设置:今日可以获得奖励");
        }

        SaveData();

    }

    //初始化要在更新时间之后 
    public void Init()
    {

    }
    #endregion

    #region 游戏流行驱动
    //增加用户资格
    public void AddShareQualification(int adds)
    {
        
        // A negative adds lowers the stored count. The result is mirrored into PlayerInfo and
        // saved.
        PlayerAllShareBonus(adds);
    }

    public ShareInfo GetShareInfo()
    {
        return mShareInfoMgr.TodayInfo;
    }

    /// <summary>
    /// LoginDays counts the distinct calendar days on which the game was started, not consecutive
    /// ones. Example: LoginDays 2 with an earlier LastLoginTime becomes 3, LastLoginTime is set to
    /// now and IsUpdateDate to true. A start on the same day changes nothing.
    /// </summary>
    public void AddPlayerLoginDays()
    {
        //登陆天数

        #region 设置玩家信息
        PlayerLoginGameDay mLoginDaysINFO = mShareInfoMgr.TodayInfo.LoginDaysInfo;
        if (mLoginDaysINFO == null)
        {
            mLoginDaysINFO = new PlayerLoginGameDay();
            mLoginDaysINFO.LoginDays = 1;

            mLoginDaysINFO.LastLoginTime = DateTime.Now;
            mLoginDaysINFO.IsUpdateDate = true;

            Debug.Log("新的一天,需要更新分红数据");
        }
        else
        {
            //是否是同一天
            var mTimeOld = mLoginDaysINFO.LastLoginTime;
            DateTime mTimeNow = DateTime.Now;
            bool isOneDay = true;
            // Year, month and day are compared as separate fields, so a later time on the same
            // date still counts as the same day.
            if (mTimeNow.Year > mTimeOld.Year ||
                mTimeNow.Month > mTimeOld.Month ||
                ((mTimeNow.Year >= mTimeOld.Year && mTimeNow.Month >= mTimeOld.Month) && mTimeNow.Day > mTimeOld.Day))
            {
                isOneDay = false;
                mLoginDaysINFO.IsUpdateDate = false;
            }
            if (!isOneDay)
            {
                mLoginDaysINFO.LoginDays++;
                mLoginDaysINFO.LastLoginTime = mTimeNow;

                mLoginDaysINFO.IsUpdateDate = true;
            }
        }
        mShareInfoMgr.TodayInfo.LoginDaysInfo = mLoginDaysINFO;
        #endregion

        SaveData();
    }

    /// <summary>
    /// Saved at once, so a taken reward stays taken across restarts until the next rollover clears
    /// it.
    /// </summary>
    public void UpdateTodayGetShareReward(bool isGet)
    {
        Debug.LogError("设置今日是否已经领取奖励:"+isGet.ToString());
        mShareInfoMgr.TodayInfo.isHadGetReward = isGet;
        SaveData();
    }

    #endregion

    #region Sharemgr

    //昨日全网收益
    void YesterdayAllEarn()
    {
        // Zero means LastInfo holds no earnings yet, as on first run, so a random 200.01 to 499.99
        // is stored first. Random.Range with int arguments excludes its upper bound.
        if (mShareInfoMgr.LastInfo.TodayAllEarn == 0)
        {
            mShareInfoMgr.LastInfo.TodayAllEarn = UnityEngine.Random.Range(200, 500) + UnityEngine.Random.Range(1, 100) * 0.01f;
        }
        mShareInfoMgr.TodayInfo.YesterdayAllEarn = mShareInfoMgr.LastInfo.TodayAllEarn;
    }
    //全网历史收益
    void AllHistoryEarn()
    {
        // History grows by the previous day's earnings at each rollover: 35000 plus 700.5 gives
        // 35700.5. With nothing stored, it is seeded at 30000 to 39999.99.
        if (mShareInfoMgr.LastInfo.HistoryAllEarn == 0)
        {
            mShareInfoMgr.LastInfo.HistoryAllEarn = UnityEngine.Random.Range(30000, 40000) + UnityEngine.Random.Range(0,100)*0.01f;
        }
        mShareInfoMgr.TodayInfo.HistoryAllEarn = mShareInfoMgr.LastInfo.HistoryAllEarn + mShareInfoMgr.LastInfo.TodayAllEarn; 
    }
    //今日全网收益
    void TodayAllEarn()
    {
        mShareInfoMgr.TodayInfo.TodayAllEarn = UnityEngine.Random.Range(500, 1000) + UnityEngine.Random.Range(0, 100)*0.01f;
    }

    //全网超跑数
    void AllRewardParts()
    {
        // With no qualification the counts are random. TodayCreatParts falls in 50 to 49 + 5 ×
        // LoginDays, so 50 to 64 on day 3.
        if (mShareInfoMgr.TodayInfo.PlayerShareBonus==0)
        {
            mShareInfoMgr.TodayInfo.AllRewardParts = UnityEngine.Random.Range(100, 200);
            mShareInfoMgr.TodayInfo.TodayCreatParts = UnityEngine.Random.Range(50, 50+5*mShareInfoMgr.TodayInfo.LoginDaysInfo.LoginDays);
        }
        else
        {
            //今日全网价值 乘以连续天数 乘以 玩家分红资格/中值
            float mHB_Center = GetCenterRedValue();
            // Today's total is TodayAllEarn × LoginDays × PlayerShareBonus / centre value,
            // truncated. For example, 800 × 2 × 3 / 48 gives 100, and with 60 yesterday
            // TodayCreatParts is 40.
            mShareInfoMgr.TodayInfo.AllRewardParts = (int)(mShareInfoMgr.TodayInfo.TodayAllEarn * mShareInfoMgr.TodayInfo.LoginDaysInfo.LoginDays * mShareInfoMgr.TodayInfo.PlayerShareBonus /mHB_Center);
            mShareInfoMgr.TodayInfo.TodayCreatParts = mShareInfoMgr.TodayInfo.AllRewardParts - mShareInfoMgr.LastInfo.AllRewardParts;
            // A fall below yesterday's total is replaced by a random 200 to 299, so the daily
            // output is never negative.
            if (mShareInfoMgr.TodayInfo.TodayCreatParts < 0)
            {
                mShareInfoMgr.TodayInfo.TodayCreatParts = UnityEngine.Random.Range(200, 300);
            }
        }
    }
    //玩家资格信息
    void PlayerAllShareBonus(int adds)
    {
        mShareInfoMgr.TodayInfo.PlayerShareBonus += adds;
        InitPlayerInfo();
        mShareInfoMgr.TodayInfo.PlayerInfo.ShareBonus = mShareInfoMgr.TodayInfo.PlayerShareBonus;
        SaveData();
    }

    //今日分红信息
    void TodayShareList(int listConut) //分红列表
    {
        // Rebuilds ListInfos from scratch. It adds the player when holding any bonus, then up to
        // listConut generated entries whose bonuses add up toward TodayCreatParts, and sorts them
        // largest first.
        var temp = mShareInfoMgr.TodayInfo.PlayerShareBonus;
        mShareInfoMgr.TodayInfo.ListInfos = new List<ShareBonusPlayerInfo>();
        // Each generated bonus is capped at a tenth of TodayCreatParts, for example 30 when it is
        // 300.
        int mMaxShowShareBonus = (int)(mShareInfoMgr.TodayInfo.TodayCreatParts*0.1f);
        Debug.Log("最大显示数量:" + mMaxShowShareBonus);
        //先生成玩家
        int mTempCount = 0;
        if (temp!=0)
        {
            mShareInfoMgr.TodayInfo.ListInfos.Add(mShareInfoMgr.TodayInfo.PlayerInfo);
            mTempCount+= mShareInfoMgr.TodayInfo.PlayerInfo.ShareBonus;
        }
        
        for (int i = 0; i < listConut; i++)
        {
            var mPlayInfo = new ShareBonusPlayerInfo();
            mPlayInfo.Avatar = "";
            // GetID only avoids the player's own ID.
            mPlayInfo.ID = GetID(8);
            // Once the running total reaches TodayCreatParts, the remaining entries get 0 and are
            // left out.
            if (mTempCount >= mShareInfoMgr.TodayInfo.TodayCreatParts)
            {
                mPlayInfo.ShareBonus = 0;
            }
            else if (mShareInfoMgr.TodayInfo.LoginDaysInfo.LoginDays == 1)
            {
                // The bound is a tenth of the remaining parts, clamped to [1, cap] and exclusive
                // at the top. With 300 parts, 100 used and a cap of 30, this gives Range(1, 20),
                // so 1 to 19. Later days use yesterday's player bonus as the lower bound instead
                // of 1.
                mPlayInfo.ShareBonus = UnityEngine.Random.Range(1,
                    Mathf.Clamp((int)((mShareInfoMgr.TodayInfo.TodayCreatParts-mTempCount) * 0.1f),1, mMaxShowShareBonus));
            }
            else
            {
                mPlayInfo.ShareBonus = UnityEngine.Random.Range(mShareInfoMgr.LastInfo.PlayerShareBonus,
                   Mathf.Clamp((int)((mShareInfoMgr.TodayInfo.TodayCreatParts - mTempCount) * 0.1f),
                   mShareInfoMgr.LastInfo.PlayerShareBonus, mMaxShowShareBonus));
            }

             mTempCount+=mPlayInfo.ShareBonus;
            //如果最大值得为0则不添加到列表中去
            if (mPlayInfo.ShareBonus>0)
            {
                mShareInfoMgr.TodayInfo.ListInfos.Add(mPlayInfo);
            }
           
        }
        
        // Sorts in place, largest bonus first. Entries with equal bonuses are never swapped, so
        // they keep their order.
        var count = mShareInfoMgr.TodayInfo.ListInfos.Count; //冒泡排序
        for (int j = 0; j < mShareInfoMgr.TodayInfo.ListInfos.Count; j++)
        {
            for (int i = 0; i < count - 1 - j; i++)
            {
                var a = mShareInfoMgr.TodayInfo.ListInfos[i];
                var b = mShareInfoMgr.TodayInfo.ListInfos[i + 1];
                if (a.ShareBonus < b.ShareBonus)
                {//从大到小
                    mShareInfoMgr.TodayInfo.ListInfos[i + 1] = a;
                    mShareInfoMgr.TodayInfo.ListInfos[i] = b;
                }
            }
        }
    }

    #endregion

    #region 数据需求
    void LoadData()
    {
        // Uses the key SaveData writes. A null result, as on first run, becomes two empty
        // snapshots.
        mShareInfoMgr = SaveGame.Load<ShareInfoMgr>("GameModule_ShareBonus");
        if (mShareInfoMgr == null)
        {
            mShareInfoMgr = new ShareInfoMgr();
            mShareInfoMgr.TodayInfo = new ShareInfo();
            mShareInfoMgr.LastInfo = new ShareInfo();
        }
        Debug.Log("今日是否领取分红奖励:" + mShareInfoMgr.TodayInfo.isHadGetReward.ToString());
    }
    void SaveData()
    {
        if (mShareInfoMgr == null)
        {
            return;
        }

        SaveGame.Save<ShareInfoMgr>("GameModule_ShareBonus", mShareInfoMgr);
    }

    public class ShareInfoMgr
    {
        public ShareInfo TodayInfo;
        public ShareInfo LastInfo;
    }
    #endregion

    //抽奖礼物或者分红提供内容
    //获取红包
    float GetGameRedValue() //中心数的0.01-1之间随机,
    {
        return Mathf.Clamp((float)GameData.Dynamic.RandomHB(), 0.01f, 1f);
    }

    //获取中心数
    float GetCenterRedValue()
    {
        return (float)GameData.Dynamic.RandomHB_Center();
    }


    string GetID(int digits)
    {
        InitPlayerInfo();
        return GetRandomID(digits, mShareInfoMgr.TodayInfo.PlayerInfo.ID);
    }

    //初始化玩家信息
    void InitPlayerInfo()
    {
        // Created once with an 8-digit ID, which GetID then keeps generated IDs from matching.
        if (mShareInfoMgr.TodayInfo.PlayerInfo == null)
        {
            mShareInfoMgr.TodayInfo.PlayerInfo = new ShareBonusPlayerInfo();
            mShareInfoMgr.TodayInfo.PlayerInfo.Avatar = "1";
            mShareInfoMgr.TodayInfo.PlayerInfo.ID = GetRandomID(8);
        }
    }

    /// <summary>
    /// 随机生成设置位数的字符串
    /// </summary>
    /// <param name="digits">位数</param>
    /// <returns></returns>
    public static string GetRandomID(int digits, string haveID = null)
    {
        #region 自定义字符串
        // Digits are appended as characters, so leading zeros stay, as in "00731942". A digits
        // value of 0 or less returns null.
        string createCode = null;
        for (int i = 0; i < digits; i++)
        {
            createCode += UnityEngine.Random.Range(0, 10).ToString();
        }

        if (haveID!=null)
        {
            //保证生成的id 唯一
            if (createCode == haveID)
            {
                // A match with haveID retries recursively until the result differs.
                createCode = GetRandomID(digits, haveID);
            }
        }
        #endregion
        return createCode;
    }
}
