/*
 * Lazily created singleton holding two kinds of persisted progress: counts of five part types, and
 * which levels' share bonuses have been claimed. Part counts live in mDic_TypeInfo, saved through
 * SaveGame under DataKey; every save copies them into the five ReactiveProperty fields that part
 * cards subscribe to. Merge spends one of each part for one share bonus through
 * GameShareRedInfoSender. Setting PlayingLevel runs CheckNext, which measures the distance to the
 * next unclaimed bonus level. A distance of 0 marks that level claimed and raises
 * IsShowShareBonusReward, whose handler grants the bonus and shows the Car panel.
 */
using System;
using System.Collections.Generic;
using BayatGames.SaveGamePro;
using UniRx;
using UnityEngine;

public class GameShare_Data : IGameShare_data
{
    private static GameShare_Data mInstance;

    public static GameShare_Data Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GameShare_Data();
            }
            return mInstance;
        }
    }

    public ReactiveProperty<int> ChuandongNumber = new ReactiveProperty<int>();
    public ReactiveProperty<int> WolunNumber = new ReactiveProperty<int>();
    public ReactiveProperty<int> RanliaoNumber = new ReactiveProperty<int>();
    public ReactiveProperty<int> DanqiNumber = new ReactiveProperty<int>();
    public ReactiveProperty<int> YinqinNumben = new ReactiveProperty<int>();

    public ReactiveProperty<int> PlayingLevel = new ReactiveProperty<int>();
    /// <summary>
    /// Starts at -1 because Subscribe delivers the current value immediately and the handler
    /// ignores negatives. A start of 0 would run the claim branch during construction.
    /// </summary>
    public ReactiveProperty<int> NextGetShareBonusDisLevel = new ReactiveProperty<int>(-1);

    /// <summary>
    /// Level number found by the last CheckNext, or 0 when no unclaimed bonus level remains.
    /// </summary>
    public int ShareBonusTarget;

    /// <summary>
    /// Keyed by level number starting at 1; an entry becomes true once that level's bonus is
    /// claimed.
    /// </summary>
    private Dictionary<int, bool> mDic_IsShowShareBonus;

    public ReactiveProperty<bool> IsShowShareBonusReward = new ReactiveProperty<bool>(false);
    private string mDic_IsShowShareBonus_KEY = "GAME_DIC_ISSHOWSHAREBONUS";
    /// <summary>
    /// Receives the same distance as NextGetShareBonusDisLevel and is set before it, but no claim
    /// logic listens to it here.
    /// </summary>
    public ReactiveProperty<int> NextGetShareBonusDisLevel2 = new ReactiveProperty<int>();
    

    public GameShare_Data()
    {
        // Order matters: counts load before SetListen's loggers take their first values, and
        // IntiLevelData loads the claim dictionary before its subscriptions read it.
        mInit();
        SetListen();
        IntiLevelData();
    }

    public void Init()
    {
    }

    private void UpdateSenderInfo()
    {
        // Types missing from the dictionary leave their property unchanged.
        foreach (var pair in mDic_TypeInfo)
        {
            switch (pair.Key)
            {
                case Share_MergeType.Chuandong:
                    ChuandongNumber.Value = pair.Value;
                    break;
                case Share_MergeType.Ranliao:
                    RanliaoNumber.Value = pair.Value;
                    break;
                case Share_MergeType.Wolun:
                    WolunNumber.Value = pair.Value;
                    break;
                case Share_MergeType.Danqi:
                    DanqiNumber.Value = pair.Value;
                    break;
                case Share_MergeType.Yinqin:
                    YinqinNumben.Value = pair.Value;
                    break;
            }
        }
    }

    private void SetListen()
    {
        ChuandongNumber.Subscribe(Value =>
        {
            Debug.Log("传动:" + Value);
        });

        WolunNumber.Subscribe(Value =>
        {
            Debug.Log("涡轮:" + Value);
        });

        RanliaoNumber.Subscribe(Value =>
        {
            Debug.Log("燃料:" + Value);
        });

        DanqiNumber.Subscribe(Value =>
        {
            Debug.Log("氮气:" + Value);
        });
        YinqinNumben.Subscribe(Value =>
        {
            Debug.Log("引擎:" + Value);
        });
    }


    public Dictionary<Share_MergeType, int> mDic_TypeInfo { get; set; }

    public string DataKey
    {
        get { return "GameShare_DATA_KEY"; }
    }

    public void AddTypeNumber(Share_MergeType type, int adds)
    {
        // A type not yet present is added with adds as its count; every change is saved and
        // mirrored to the properties at once.
        if (mDic_TypeInfo.ContainsKey(type))
        {
            mDic_TypeInfo[type] += adds;
        }
        else
        {
            mDic_TypeInfo.Add(type, adds);
        }
        SaveData();
    }

    public bool SubType(Share_MergeType type, int subs)
    {
        if (mDic_TypeInfo.ContainsKey(type))
        {
            int curNumber = mDic_TypeInfo[type];
            // A count never goes below 0: too few pieces logs an error and changes nothing, and an
            // absent type only logs a warning.
            if (curNumber >= subs)
            {
                curNumber -= subs;
                mDic_TypeInfo[type] = curNumber;
                SaveData();
                return true;
            }
            else
            {
                Debug.LogError("输入值异常");
                return false;
            }
        }
        else
        {
            Debug.LogWarning("没有该类型碎片");
            return false;
        }
        
    }

    public bool IsCounldMerge()
    {
        int chuandong= GetTypeNumber(Share_MergeType.Chuandong);
        int ranliao=GetTypeNumber(Share_MergeType.Ranliao);
        int wolun = GetTypeNumber(Share_MergeType.Wolun);
        int danqi = GetTypeNumber(Share_MergeType.Danqi);
        int yinqin = GetTypeNumber(Share_MergeType.Yinqin);
        return chuandong>0&&ranliao>0&&wolun>0&danqi>0&&yinqin>0;
    }

    public bool Merge()
    {

        if (!IsCounldMerge())
        {
            Debug.LogError("当前不满足合成条件");
            return false;
        }
        // Each SubType saves separately, so this persists five times; none can fail here because
        // every count was checked above 0.
        SubType(Share_MergeType.Chuandong,1);
        SubType(Share_MergeType.Wolun,1);
        SubType(Share_MergeType.Ranliao,1);
        SubType(Share_MergeType.Danqi,1);
        SubType(Share_MergeType.Yinqin,1);
        GameShareRedInfoSender.Instance.AddPlayerShareBonus(1);
        return true;
    }

    public Share_MergeType GetRewardType()
    {
        Share_MergeType type = Share_MergeType.Chuandong;
        // Until the flag is set, pieces fill gaps in the fixed order Ranliao, Chuandong, Wolun,
        // Danqi, Yinqin; holding only Ranliao and Wolun returns Chuandong. Choosing Yinqin sets
        // the flag whether or not the first four are held, and from then on each type has equal
        // chance.
        if (!mIsHaveFiveType)
        {
            int ranliao = GetTypeNumber(Share_MergeType.Ranliao);
            int chuandong = GetTypeNumber(Share_MergeType.Chuandong);
            int wolun = GetTypeNumber(Share_MergeType.Wolun);
            int danqi = GetTypeNumber(Share_MergeType.Danqi);
            int yinqin = GetTypeNumber(Share_MergeType.Yinqin);

            if (ranliao == 0)
            {
                type = Share_MergeType.Ranliao;
            }
            else if(chuandong==0){
                type = Share_MergeType.Chuandong;
            } else if (wolun == 0)
            {
                type = Share_MergeType.Wolun;
            } else if(danqi == 0)
            {
                type = Share_MergeType.Danqi;
            }
            else
            {
                type = Share_MergeType.Yinqin;
                mIsHaveFiveType = true;
            }
        }
        else
        {
            // The integer Random.Range excludes 5, so temp is 0 to 4 and every case is covered.
            int temp = UnityEngine.Random.Range(0, 5);
            switch (temp)
            {
                case 0:
                    type = Share_MergeType.Ranliao;
                    break;
                case 1:
                    type = Share_MergeType.Chuandong;
                    break;
                case 2:
                    type = Share_MergeType.Wolun;
                    break;
                case 3:
                    type = Share_MergeType.Danqi;
                    break;
                case 4:
                    type = Share_MergeType.Yinqin;
                    break;
            }
        }
        return type;
    }

    private bool mIsHaveFiveType
    {
        get
        {
            // Stored in PlayerPrefs under DataKey plus _FIVE as 1 or 0; a missing key reads as
            // false.
            if (PlayerPrefs.GetInt(DataKey + "_FIVE", 0) == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt(DataKey + "_FIVE", 1);
            }
            else
            {
                PlayerPrefs.SetInt(DataKey + "_FIVE", 0);
               
            }
        }
    }


    public int GetTypeNumber(Share_MergeType type)
    {
        if (mDic_TypeInfo.ContainsKey(type))
        {
            return mDic_TypeInfo[type];
        }
        return 0;
    }

    public void mInit()
    {
        LoadData();
        UpdateSenderInfo();
    }
 
    public void LoadData()
    {
        mDic_TypeInfo =
            SaveGame.Load<Dictionary<Share_MergeType, int>>(DataKey);
        // Without saved data the dictionary starts empty, so every count reads 0.
        if (mDic_TypeInfo == null)
        {
            mDic_TypeInfo = new Dictionary<Share_MergeType, int>();
        }
    }

    public void SaveData()
    {
        // While the dictionary is null nothing is saved or mirrored.
        if (mDic_TypeInfo == null)
        {
            return;
        }
        SaveGame.Save(DataKey, mDic_TypeInfo);
        UpdateSenderInfo();
    }

    //获取上一次完成第几关分红系统的奖励
    public int LastGetShareBonusLv
    {
        set
        {
            PlayerPrefs.SetInt("GAME_LASTSHARELV",value);
        }
        // PlayerPrefs returns 0 when nothing has been saved.
        get { return PlayerPrefs.GetInt("GAME_LASTSHARELV"); }
    }

    private void IntiLevelData()
    {
        LoadShareBonusDic();
        // Fires at once with 0, which CheckNext ignores.
        PlayingLevel.Subscribe(value =>
        {
            CheckNext(value);
        
        });

        NextGetShareBonusDisLevel.Subscribe(value =>
        {
            if (value < 0)
            {
                return;
            }
            if (value == 0)
            {
                // Level PlayingLevel - 1 is the just-finished level; one missing from a dictionary
                // saved before the table grew counts as unclaimed.
                if (!mDic_IsShowShareBonus.TryGet(PlayingLevel.Value - 1))
                {
                    mDic_IsShowShareBonus[PlayingLevel.Value - 1] = true;
                    SaveShareBonusDic();
                    IsShowShareBonusReward.Value = true;
                }
            }
        });


        IsShowShareBonusReward.Subscribe(value =>
        {
            if (value)
            {
                // Reset first so the next true assignment is a change and notifies again. The
                // nested CheckNext now sees this level claimed and moves both distances on to the
                // next bonus level; LastGetShareBonusLv records the level just finished.
                IsShowShareBonusReward.Value = false;
                GameShareRedInfoSender.Instance.AddPlayerShareBonus(1);
                ShareBonusSystemPanelMgr.Instance.ShowPanel(ShareBonusPanelType.Car);
                CheckNext(PlayingLevel.Value);
                LastGetShareBonusLv = PlayingLevel.Value - 1;
                return;
            }
        });

    }

    /// <summary>
    /// 重新计算下一个获取超跑的位置
    /// </summary>
    private void CheckNext(int value)
    {
        // At level 1 or below there is no finished level to check.
        if (value <= 1)
        {
            return;
        }
        // i is the level just finished. The scan starts at table row i-1, which holds level i, and
        // stops at the first row marked Level 1 whose level is unclaimed. Example: PlayingLevel 6
        // gives i 5; if levels 5 to 7 are unmarked or claimed and level 8 is marked and unclaimed,
        // temp is 8 and the distance is 3.
        int i = value - 1;
        int count = GameData.Static.tabShareBonusSystem.data.Count;
        int temp = 0;
        for (int j = i - 1; j < count; j++)
        {
            if (GameData.Static.tabShareBonusSystem.data[j].Level == 1)
            {
                if (!mDic_IsShowShareBonus.TryGet(j + 1))
                {
                    temp = j + 1;
                    break;
                }
            }
        }

        // If no row qualifies, temp stays 0 and the distance is -i, which the claim handler
        // ignores.
        NextGetShareBonusDisLevel2.Value = temp - i;
        // Set before the 0 case above fires, so the nested CheckNext it runs leaves the next
        // target in place.
        ShareBonusTarget = temp;
        NextGetShareBonusDisLevel.Value = temp - i;
    }

    private void LoadShareBonusDic()
    {
        mDic_IsShowShareBonus =
            SaveGame.Load<Dictionary<int, bool>>(mDic_IsShowShareBonus_KEY);
        if (mDic_IsShowShareBonus == null)
        {
            // A fresh dictionary has one false entry per table row, keyed from 1 to the row count.
            mDic_IsShowShareBonus = new Dictionary<int, bool>(GameData.Static.tabShareBonusSystem.data.Count);

            for (int i = 0; i < GameData.Static.tabShareBonusSystem.data.Count; i++)
            {
                int pro = i + 1;
                mDic_IsShowShareBonus.Add(pro, false);
            }
        }
    }

    private void SaveShareBonusDic()
    {
        SaveGame.Save(mDic_IsShowShareBonus_KEY, mDic_IsShowShareBonus);
    }
}
