using System;
using System.Collections.Generic;

/// <summary>
/// 分红超跑零件类型
/// </summary>
public enum Share_MergeType
{
    /// <summary>
    /// None is 0, the default for an unset field.
    /// </summary>
    None,
    Chuandong,//传动
    Ranliao,//燃料
    Wolun,//涡轮
    Danqi,//氮气
    Yinqin//引擎
}

/// <summary>
/// 分红系统界面
/// </summary>
public enum ShareBonusPanelType
{
    Main,
    Car,
    Reward,
    GameTxt,
    Merge
}

/// <summary>
/// 分红零件数据
/// </summary>
public interface IGameShare_data
{
    int LastGetShareBonusLv { get; set; }
    void AddTypeNumber(Share_MergeType type, int adds);
    bool IsCounldMerge();
    bool Merge();
    Share_MergeType GetRewardType();
}

namespace GameModule.ShareBonus
{
    /// <summary>
    /// 红包分红数据
    /// </summary>
    public interface IGameShareRed
    {
        void AddShareQualification(int adds);
        void UpdateTodayGetShareReward(bool isGet);
    }

    /// <summary>
    /// 一天的分红数据
    /// </summary>
    [Serializable]
    public class ShareInfo
    {
        /// <summary>
        /// Serialized by field name, so renaming a field loses the value stored under the old name.
        /// </summary>
        public float YesterdayAllEarn;//昨日全网收益
        public float HistoryAllEarn;//全网历史收益
        public float TodayAllEarn;//今日全网收益
        public int AllRewardParts;//全网超跑数
        public int TodayCreatParts;//今日产出
        public int PlayerShareBonus;//玩家拥有的分红数
        public bool isHadGetReward;//今日是否已领取分红奖励
        public PlayerLoginGameDay LoginDaysInfo;
        public ShareBonusPlayerInfo PlayerInfo;
        public List<ShareBonusPlayerInfo> ListInfos;//今日分红列表
    }

    /// <summary>
    /// 玩家登录天数
    /// </summary>
    [Serializable]
    public class PlayerLoginGameDay
    {
        public int LoginDays;
        public DateTime LastLoginTime;
        public bool IsUpdateDate;//新的一天 需要更新分红数据
    }

    /// <summary>
    /// 分红列表中的一名玩家
    /// </summary>
    [Serializable]
    public class ShareBonusPlayerInfo
    {
        public string ID;
        public string Avatar;
        public int ShareBonus;
    }
}
