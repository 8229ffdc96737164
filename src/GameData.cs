/*
 * Loads read-only configuration tables from Unity Resources and keeps the player's saved progress
 * in static fields, writing changes through SaveGamePro keys. GameData.Init runs Static.Init
 * before Dynamic.Init, because Dynamic sizes its default lists from the loaded synthesis and
 * achievement tables. Property setters such as Level, LVCar, Gold and HB save their value at once,
 * and some also push it into UniRx reactive properties or into analytics counters held in UM.data.
 * Lists such as cells, numsCar and keysTask are changed in place and only reach storage when the
 * matching Save method is called. A board cell holds 0 when empty, a negative value when locked
 * and a positive car level when occupied.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using BayatGames.SaveGamePro;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

#region Model Define
/// <summary>
/// 场景板块
/// </summary>
public class TabTrackBlock : ScriptableObject
{
    /// <summary>
    /// Filled from the ScriptableObject asset loaded by Static.Init, not by code in this class.
    /// </summary>
    public List<ModelTrackBlock> data;
}

/// <summary>
/// 场景表
/// </summary>
public class TabLevelScene : ScriptableObject
{
    public List<ModelLevelScene> data;
}
/// <summary>
/// 合成表
/// </summary>
public class TabSynthetize : ScriptableObject
{
    /// <summary>
    /// Rows are read by position: a car of level n placed in a cell uses the row at index n - 1 in
    /// GetGoldReward1Sce, so row order has to follow level order.
    /// </summary>
    public List<ModelSynthetize> data;
}

/// <summary>
/// 玩家等级
/// </summary>
public class TabPlayerLevel : ScriptableObject
{
    public List<ModelPlayerLevel> data;
}

/// <summary>
/// 成就表
/// </summary>
public class TabAchievement : ScriptableObject
{
    /// <summary>
    /// Row i pairs with Dynamic.keysAchievement[i], which records whether that achievement was
    /// already claimed.
    /// </summary>
    public List<ModelAchievement> data;
}

/// <summary>
/// 广告分享红包
/// </summary>
public class TabShareBonusSystem : ScriptableObject
{
    public List<ShareBonusInfo> data;
}

/// <summary>
/// 场景板块
/// </summary>
[Serializable]
public class ModelTrackBlock
{
    public int id;
    public int direction;
    public float length;
    public float width;
}

/// <summary>
/// 场景表
/// </summary>
[Serializable]
public class ModelLevelScene
{
    public int ID;
    public int reward;//底钱
    public int carreward;//解锁等级
    public int sceneColor;//场景颜色
    public int style;//风格
    public float TrackRatio;//赛道的比例 1-5的范围
    public int  weather;//天气
    public float speedmax;//最高速度
    public List<int> blocks;
}

/// <summary>
/// 合成表
/// </summary>
[Serializable]
public class ModelSynthetize
{
    public int id;
    public string name;
    public string uiName;
    public int displayname;
    public int level;//等级
    public float control;//转向灵敏度
    public float acc_speed;//转向加速度
    public float add_speed; //加速时候增大速度
    public float turnFwdDuration;//转弯速度
    public float turnFwdAngleRate;//转弯角度比例
    public float turnTiltAngle;//转弯侧倾的角度
    public int icon;//直接显示第几张图
    public String model;//模型地址
    public float uiScale;
    public float mapScale;
    public float loadScale;
    /// <summary>
    /// Parsed with MathTool.ToFEfloat in GetGoldReward1Sce and divided by the interval to get
    /// output per second.
    /// </summary>
    public string output_gold;//价格系数
    /// <summary>
    /// Divided by 1000 in GetGoldReward1Sce before use, so a value of 2000 counts as a 2 second
    /// interval.
    /// </summary>
    public int gold_interval;//价格秒
    public string output_gold_second;
    public int gold;//价格
    public int bonusCar_level;
    public int unlock_buy_gold_level;
    public string buy_gold;
    public float add_gold;
    public string sell_gold;
    public float speed;//速度
    public float driftSpeed; //漂移速度
    public float driftSpeed_percentage;//漂移速度系数
    public float mass; //漂移难度
    public float driftTime;
    public float FlyTime;
    public float FlyScale;
    public string desccontrol;
    public float merge_exp;
    public int maxMontor;//同屏上限
    public int clampSpeed;//出发速度上限
    public int addSpeed;//出发加速度
}

/// <summary>
/// 玩家等级
/// </summary>
[Serializable]
public class ModelPlayerLevel
{
    public int user_level;
    public int level_up_exp;
    public int max_plane;//可获得最大载具id
    public string level_up_reward;
}

/// <summary>
/// 成就表
/// </summary>
[Serializable]
public class ModelAchievement
{
    public int id;
    public string title;
    /// <summary>
    /// Compared with Dynamic.numsCar[lv - 1] in HaveAchievementCanFinish; the row becomes claimable
    /// once at least this many cars of level lv have been recorded.
    /// </summary>
    public int num;
    //level对应lv 最低限制
    public int lv;
}

/// <summary>
/// Row type of TabShareBonusSystem, loaded from the share bonus asset.
/// </summary>
[Serializable]
public class ShareBonusInfo
{
    public int Level;
    public int MergeCarLV;
}
#endregion

#region GameData Define
public static class GameData
{
    /// <summary>
    /// Static must load first: Dynamic's InitNumsCar, InitNumsCarBought and InitKeysAchievement
    /// read the row counts of tabSynthetize and tabAchievement, which would still be null if the
    /// two calls were swapped.
    /// </summary>
    public static void Init()
    {
        GameData.Static.Init();
        GameData.Dynamic.Init();
    }

    /// <summary>
    /// Holds the config tables, each loaded once from a ScriptableObject asset under a Resources
    /// folder.
    /// </summary>
    public static class Static 
    {
        /// <summary>
        /// Paths are relative to a Resources folder and have no file extension, as Resources.Load
        /// expects.
        /// </summary>
        public static string PATH_ASSET_SYNTHETIZE = "Config/Synthetize";
        public static string PATH_ASSET_PLAYERLV = "Config/PlayerLV";
        public static string PATH_ASSET_LEVELSCENE = "Config/LevelScene";
        public static string PATH_ASSET_TRACKBLOCK = "Config/TrackBlock";
        public static string PATH_ASSET_PLAYERLEVEL = "Config/PlayerLevel";
        public static string PATH_ASSET_ACHIEVEMENT = "Config/Achievement";
        public static string PATH_ASSET_SHAREBONUS = "Config/ShareBonus";

        /// <summary>
        /// Each table stays null until Static.Init runs, and also stays null when no asset of that
        /// type exists at its path, because Resources.Load returns null in that case.
        /// </summary>
        public static TabSynthetize tabSynthetize;
        public static TabLevelScene tabLevelScene;
        public static TabTrackBlock tabTrackBlock;
        public static TabPlayerLevel tabPlayerLevel;

        public static TabAchievement tabAchievement;
        public static TabShareBonusSystem tabShareBonusSystem;

        /// <summary>
        /// The tables do not depend on one another, so the order of these loads does not matter.
        /// </summary>
        public static void Init()
        {
            InitTabSynthetize();
            InitTabLevelScene();
            InitTabTrackBlock();
            InitTabPlayerLevel();
            InitTabAchievement();
            InitTabShareBonusSystem();
        }

        static void InitTabSynthetize()
        {
            tabSynthetize = Resources.Load<TabSynthetize>(PATH_ASSET_SYNTHETIZE);
        }
        static void InitTabLevelScene()
        {
            tabLevelScene = Resources.Load<TabLevelScene>(PATH_ASSET_LEVELSCENE);
        }
        static void InitTabTrackBlock()
        {
            tabTrackBlock = Resources.Load<TabTrackBlock>(PATH_ASSET_TRACKBLOCK);
        }
        static void InitTabPlayerLevel()
        {
            tabPlayerLevel = Resources.Load<TabPlayerLevel>(PATH_ASSET_PLAYERLEVEL);
        }
        static void InitTabAchievement()
        {
            tabAchievement =  Resources.Load<TabAchievement>(PATH_ASSET_ACHIEVEMENT);
        }
        static void InitTabShareBonusSystem()
        {
            tabShareBonusSystem = Resources.Load<TabShareBonusSystem>(PATH_ASSET_SHAREBONUS);
        }
    }

    /// <summary>
    /// Holds the player's saved state. Values are loaded once in Init and then changed through
    /// properties or Save methods.
    /// </summary>
    public static class Dynamic
    {
        /// <summary>
        /// These strings are the storage keys. Renaming one leaves the old value unreachable, and
        /// existing saves then load the default passed to SaveGame.Load.
        /// </summary>
        public static string STR_NEW_PLAYER = "NewPlayer";
        public static string STR_LV_NEXT_CAR = "NextCar";
        public static string STR_INDEX_SIGN = "Index_Sign";
        public static string STR_SEC_DOUBLE_REWARD = "Sec_Double_Reward";
        public static string STR_TIMES_DOUBLE_REWARD = "Times_Double_Reward";

        public static string STR_LEVEL  = "Level";
        public static string STR_INDEX_CAR   = "Index_Car";
        public static string STR_LV_CAR = "LV_Car";
        public static string STR_LV_PLAYER = "LV_Player";
        public static string STR_EXP = "Exp";
        public static string STR_GOLD = "Gold";
        public static string STR_CELL = "Cell";
        public static string STR_NUMS_CAR = "NumsCar";
        public static string STR_NUMS_CAR_BOUGHT = "NumsCarBought";

        public static string STR_TIME = "Time";
        public static string STR_TIME_LAST_SIGN = "TimeLastSign";
        public static string STR_KEY = "Key";
        public static string STR_TURN = "Turn";
        public static string STR_HB = "Hb";
        public static string STR_RED_MPNEY = "NewRedBag";
        public static string STR_ACHIEVEMENT = "Achievement";
        public static string STR_TASK = "Task";
        public static string STR_NUM_BLEND_CAR = "NumBlendCar";
        public static string STR_FIRST_TURNTABLE = "FirstTurnTable";
        public static string STR_FIRST_PLAY = "FirstPlay";
        public static string STR_KEY_MUSIC = "KeyMusic";
        public static string STR_KEY_SOUND = "KeySound";
        public static string STR_NUM_CELL_HB = "NumCellHB";
        public static string STR_TIME_TIP_2_PLAY = "TimeTip2Play";

        /// <summary>
        /// Set by the HB setter to hb.GetFloat(2), so subscribers see HB changes without polling.
        /// </summary>
        public static ReactiveProperty<float> GameHB = new ReactiveProperty<float>();
         
        /// <summary>
        /// 判断新玩家信号
        /// -1 释放 不在有触发第一次游戏引导和奖励金币
        /// </summary>
        public static int keyNewPlayer;
        /// <summary>
        /// Loaded with a default of 1 and changed through SaveNextCar, which stores it at the same
        /// time.
        /// </summary>
        public static int lvNextCar;
        public static int IndexSign;//签到天数 用于显示 DB有保存
        //双倍狂欢倒记时剩余秒
        public static int secDoubleReward;
        //双倍狂欢剩余次数
        public static int timesDoubleReward;

        /// <summary>
        /// Seconds between the stored STR_TIME and launch, computed in InitTime; it is negative if
        /// the stored time lies in the future.
        /// </summary>
        public static long secOffLine;
        public static DateTime time;
        public static DateTime timeTip2Play;
        public static DateTime timeLastSign;//最后一次签到的时间
        /// <summary>
        /// Two entries by default; every entry is set back to false when InitTime sees a new
        /// calendar day.
        /// </summary>
        public static List<bool> keysTask;
        public static List<bool> keysAchievement;
             
        /// <summary>
        /// Write through Level so the saved value and GameShare_Data.PlayingLevel stay in step with
        /// this field.
        /// </summary>
        private static int level;//当前关卡 数据可以存储 出入场景的时候可以回去
        /// <summary>
        /// One counter per synthesis row, indexed by car level - 1 and increased by BuyCar.
        /// </summary>
        public static List<int> numsCar;
        public static List<int> numsCarBuy;
        /// <summary>
        /// Twelve slots by default; see InitCells for the starting layout.
        /// </summary>
        public static List<int> cells;
        public static int numBlendCar;
        public static int numCellHB;

        public static bool keyMusic;
        public static bool keySound;
        public static bool keyFirstPlay;
        public static bool newRedBag;
        public static bool firstTurnTable;
        private static int turn;
        /// <summary>
        /// 道具：钥匙
        /// </summary>
        private static int key;
        /// <summary>
        /// 当前车辆 lv1一级战机 1代表列表中索引 从小到大顺延
        /// </summary>
        private static int indexCar;
        /// <summary>
        /// 当前提速lv 起飞后 车辆可以提升lv，换一台满级的车辆，或者重新选择起飞，lv 清空重置为1
        /// </summary>
        private static int lvCar;
        /// <summary>
        /// Stored as a decimal string under STR_GOLD and read back with BigInteger.Parse, so
        /// amounts beyond the range of long survive a save.
        /// </summary>
        private static BigInteger gold;
        private static float hb;//用户总HB 每次获得在累加上去的

        /// <summary>
        /// Each assignment saves the level and also publishes it to
        /// GameShare_Data.Instance.PlayingLevel, including the assignment made during Init.
        /// </summary>
        public static int Level
        {
            get { return level;}
            set
            {
                level = value;
                SaveGame.Save(STR_LEVEL, level);
                GameShare_Data.Instance.PlayingLevel.Value = level;
            }
        }
        public static int Turn
        {
            get { return turn;}
            set {
                turn = value;
                SaveGame.Save(STR_TURN, turn);
            }
        }
        /// <summary>
        /// HB
        /// </summary>
        public static float HB
        {
            get {return hb;}
            set {
                hb = value;
                SaveGame.Save(STR_HB, hb);
                GameHB.Value = hb.GetFloat(2);
            }
        }

        /// <summary>
        /// Converts hb to an int scale by multiplying by 10000 and truncating toward zero, so an hb
        /// of 0.5 gives 5000.
        /// </summary>
        public static int HB_GOLD
        {
            get
            {
                return (int)(hb * 10000);
            }
        }

        //key
        public static int Key
        {
            get { return key; }
            set { key = value;
                SaveGame.Save(STR_KEY, key);
            }
        }
        public static int IndexCar
        {
            get { return indexCar;}
            set {
                indexCar = value;
                SaveGame.Save(STR_INDEX_CAR, indexCar);
            }
        }

        /// <summary>
        /// Besides saving, reaching exactly level 50 while GameAwake.Instance.KeyAd is set can
        /// record an analytics event.
        /// </summary>
        public static int LVCar
        {
            get { return lvCar;}
            set { 
                lvCar = value; 
                SaveGame.Save(STR_LV_CAR, lvCar);
                // car_lvmax works as a once-only guard: the event is recorded only while the
                // counter is 0, and the counter is then raised so later hits at level 50 skip it.
                // SaveUM still runs on every hit.
                if(Dynamic.lvCar == 50 && GameAwake.Instance.KeyAd)
                {
                    if(GameData.Dynamic.UM.data.car_lvmax == 0)
                    {
                        AdControl.Instance.RecordEvent("car_lvmax", lvCar.ToString());
                        GameData.Dynamic.UM.data.car_lvmax++;
                    }
                    GameData.Dynamic.UM.SaveUM();
                }
            }
        }

        /// <summary>
        /// The setter clamps to zero: with gold at 100, subtracting 250 stores 0 rather than -150.
        /// </summary>
        public static BigInteger Gold
        {
            get { return gold; }
            set { 
                gold = BigInteger.Max(0, value); 
                SaveGame.Save(STR_GOLD, gold.ToString());
            }
        }

        /// <summary>
        /// Order matters: UM.InitUM must run before the LVCar setter and InitTime, which record
        /// analytics in UM.data; InitKeysTask must run before InitTime, which clears keysTask on a
        /// new day, and InitCells must run before InitNewPlayer, which writes cells[0].
        /// </summary>
        public static void Init()
        {
            UM.InitUM();

            //------存储获得------StaticKey-------------
            keyFirstPlay =  SaveGame.Load(STR_FIRST_PLAY, true);
            newRedBag           = SaveGame.Load(STR_RED_MPNEY,      true);
            keyNewPlayer         = SaveGame.Load(STR_NEW_PLAYER, 0);
            firstTurnTable = SaveGame.Load<bool>(STR_FIRST_TURNTABLE, true);
            lvNextCar = SaveGame.Load<int>(STR_LV_NEXT_CAR, 1);
            //---------存储获得----------StaticValue-------------
            Level               = SaveGame.Load(STR_LEVEL,              1);
            IndexSign           = SaveGame.Load(STR_INDEX_SIGN,          0);
            secDoubleReward  = SaveGame.Load(STR_SEC_DOUBLE_REWARD, 0);
            timesDoubleReward  = SaveGame.Load(STR_TIMES_DOUBLE_REWARD, 0);
            LVCar               = SaveGame.Load(STR_LV_CAR,          1);
            IndexCar            = SaveGame.Load(STR_INDEX_CAR,       0);
            // A missing key yields "0", which parses to zero. A stored string that
            // BigInteger.Parse cannot read throws, and the rest of Init does not run.
            Gold                = BigInteger.Parse(SaveGame.Load(STR_GOLD,             "0"));
            HB                  = SaveGame.Load<float>(STR_HB,            0);
            numBlendCar         = SaveGame.Load<int>(STR_NUM_BLEND_CAR,         0);
        
            Turn                = SaveGame.Load(STR_TURN,               0);
            keyMusic            = SaveGame.Load(STR_KEY_MUSIC,          true);
            keySound            = SaveGame.Load(STR_KEY_SOUND,          true);
            numCellHB           = SaveGame.Load(STR_NUM_CELL_HB,        0);

            
            InitKeysTask();    
            InitTime();
            InitTimeLastSign();
            InitNumsCar();
            InitNumsCarBought();
            InitCells();
            InitKeysAchievement();
            InitNewPlayer();
            // Resets timeTip2Play to the launch time, so the stored value from the previous
            // session is overwritten rather than loaded.
            InitSecTip2Play();

            // The sender and key manager are initialised last, after every saved value above is in
            // memory.
            GameShareRedInfoSender.Instance.Init();

            InitKeyMgr.Instance.Init();
        }

        /// <summary>
        /// The starting grant applies whenever Init finds keyNewPlayer non-negative and gold at
        /// zero. On a fresh save it goes 0 → 8888 gold, and an empty first cell receives a level 1
        /// car. Setting keyNewPlayer below zero turns it off.
        /// </summary>
        public static void InitNewPlayer()
        {
            if (keyNewPlayer < 0) return;
            if (Gold != 0) return;
            Gold += 8888;
            // An occupied or locked first cell keeps its content; only an empty slot (0) gets the
            // starting car.
            if (cells[0] != 0) return;

            cells[0] = 1;
            SaveCells();
        }

        /// <summary>
        /// On a fresh save the default is the current time, so secOffLine is about 0 and the dates
        /// match, and no daily reset happens.
        /// </summary>
        public static void InitTime()
        {
            time = SaveGame.Load(STR_TIME, DateTime.Now);
            // TotalSeconds is truncated by the long cast; for example, 90.7 seconds offline gives
            // 90.
            secOffLine = (long)(DateTime.Now - time).TotalSeconds;

            // The calendar dates are compared, so a date set backwards still triggers a reset.
            if (DateTime.Now.Date != time.Date)
            {
                Debug.Log("新的一天");
                // Daily counters reset: the blend count, the task flags and the remaining
                // double-reward uses, each saved at once.
                numBlendCar = 0;
                SaveNumBlendCar();

                for(int i=0;i<keysTask.Count;++i)
                {
                    keysTask[i] = false;
                }
                SaveKeysTask();

                timesDoubleReward = 0;
                SaveTimesDoubleReward();
                if(GameAwake.Instance.KeyAd)
                {
                    // Records the sign-in index only when it differs from the value last recorded,
                    // so each index is sent once even across several days.
                    if(GameData.Dynamic.UM.data.ahcieve_daily != IndexSign)
                    {
                        AdControl.Instance.RecordEvent("ahcieve_daily", IndexSign.ToString());
                        GameData.Dynamic.UM.data.ahcieve_daily = IndexSign;
                    }
                    GameData.Dynamic.UM.SaveUM();
                }
            }

            GameAwake.Instance.StartSaveTime();
        }
        public static void InitTimeLastSign()
        {
            // The default is one day before launch, so a save that has never signed in behaves as
            // if its last sign-in was yesterday.
            timeLastSign = SaveGame.Load(STR_TIME_LAST_SIGN, DateTime.Now.AddDays(-1));
        }
        /// <summary>
        /// The zero-filled list is only the fallback. A saved list is returned with the length it
        /// was stored with.
        /// </summary>
        public static void InitNumsCar()
        {
            List<int> nums = new List<int>();
            for(int i=0; i<Static.tabSynthetize.data.Count; ++i)
            {
                nums.Add(0);
            }

            numsCar = SaveGame.Load(STR_NUMS_CAR, nums);
        }
        public static void InitNumsCarBought()
        {
            List<int> nums = new List<int>();
            for(int i=0; i<Static.tabSynthetize.data.Count; ++i)
            {
                nums.Add(0);
            }

            numsCarBuy = SaveGame.Load(STR_NUMS_CAR_BOUGHT, nums);
        }
        /// <summary>
        /// Two task slots are the default when nothing is stored.
        /// </summary>
        public static void InitKeysTask()
        {
            List<bool> keys = new List<bool>();
            for(int i=0; i<2; ++i)
            {
                keys.Add(false);
            }

             keysTask = SaveGame.Load(STR_TASK, keys);
        }
        /// <summary>
        /// Keeps keysAchievement at least as long as tabAchievement.data, so
        /// HaveAchievementCanFinish can index it by table row.
        /// </summary>
        public static void InitKeysAchievement()
        {
            List<bool> keys = new List<bool>();
            for(int i=0; i<Static.tabAchievement.data.Count; ++i)
            {
                keys.Add(false);
            }

             keysAchievement = SaveGame.Load(STR_ACHIEVEMENT, keys);
            // A list saved before the table gained rows gets those rows unclaimed.
            for(int i=keysAchievement.Count; i<keys.Count; ++i)
            {
                keysAchievement.Add(false);
            }
        }
        /// <summary>
        /// The default layout is [0, 0, -1, -1, ... -1]: two open empty slots and ten locked ones.
        /// A saved list replaces it completely.
        /// </summary>
        public static void InitCells()
        {
            List<int> data = new List<int>();
            for(int i=0; i<12; ++i)
            {
                if(i<2)
                {
                    data.Add(0);
                }
                else
                {
                    data.Add(-1);
                }
            }

             cells = SaveGame.Load(STR_CELL, data);
        }
        public static void InitSecTip2Play()
        {
            timeTip2Play = DateTime.Now;
            SaveTimeTip2Play();
        }

        /// <summary>
        /// Opens only the first locked slot in index order and does nothing when none is locked. It
        /// does not save; callers must call SaveCells afterwards.
        /// </summary>
        public static void UnlockCell()
        {
            for(int i=0; i<cells.Count; ++i)
            {
                if(cells[i] < 0)
                {
                    cells[i] = 0;
                    return;
                }
            }
        }
        /// <summary>
        /// Opens every locked slot and leaves occupied and empty slots as they are. Like
        /// UnlockCell, it leaves saving to the caller.
        /// </summary>
        public static void UnlockAllCell()
        {
            for(int i=0; i<cells.Count; ++i)
            {
                if(cells[i] < 0)
                {
                    cells[i] = 0;
                }
            }
        }

        /// <summary>
        /// Only a value of exactly 0 counts as vacant; locked slots (negative) and occupied slots
        /// do not.
        /// </summary>
        public static bool HaveVacancyCell()
        {
            foreach(int item in cells)
            {
                if(item == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the lowest empty index, or -1 when none is empty.
        /// </summary>
        public static int GetVacancyCell()
        {
            for(int i=0; i<cells.Count; ++i)
            {
                if(cells[i] == 0)
                {
                    return i;
                }
            }

            return -1;
        }
        /// <summary>
        /// Collects every empty index and picks one uniformly. Random.Range with ints excludes the
        /// upper bound, so with empty slots at 1 and 4 it draws 0 or 1 and returns 1 or 4, and it
        /// returns -1 when none is empty.
        /// </summary>
        public static int GetVacancyCellRandom()
        {
            List<int> temp = new List<int>();

            for(int i=0; i<cells.Count; ++i)
            {
                if(cells[i] == 0)
                {
                    temp.Add(i);
                }
            }

            if(temp.Count > 0)
            {
                return temp[Random.Range(0, temp.Count)];
            }

            return -1;
        }

        /// <summary>
        /// Returns true when any task is still unclaimed and numBlendCar is at least 5, since the
        /// integer division is 0 for 0 to 4 blends. An empty keysTask gives false.
        /// </summary>
        public static bool HaveTaskCanFinish()
        {
            foreach(bool task in keysTask)
            {
                if(task == false)
                {
                    if(numBlendCar/5 >= 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Assumes each lv is between 1 and numsCar.Count.
        /// </summary>
        public static bool HaveAchievementCanFinish()
        {
            for(int i=0; i<Static.tabAchievement.data.Count; ++i)
            {
                bool hadGot = keysAchievement[i];

                int need    = Static.tabAchievement.data[i].num;
                int limit   = Static.tabAchievement.data[i].lv;
                int have    = numsCar[limit - 1];

                if(!hadGot)
                {
                    if(have >= need)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Adds up each occupied cell's gold per second, truncating each cell's share to a whole
        /// number before the sum. For example, output 10 with gold_interval 2000 gives 10 / 2 = 5
        /// per cell, and two such cells give 10.
        /// </summary>
        public static BigInteger GetGoldReward1Sce()
        {
            BigInteger gold = 0;

            for(int i=0; i<cells.Count; ++i)
            {
                // Skips empty (0) and locked (negative) slots, and any value of 100 or more.
                if(cells[i] > 0 && cells[i] < 100)
                {
                    // Uses row level - 1, so a car at the top table level counts too.
                    if(Static.tabSynthetize.data.Count >= cells[i])
                    {
                        float output        = MathTool.ToFEfloat(Static.tabSynthetize.data[cells[i] - 1].output_gold);
                        float intervalSec   = Static.tabSynthetize.data[cells[i] - 1].gold_interval / 1000f;
                        gold += (BigInteger)(output / intervalSec);
                    }
                }
            }

            return gold;
        }

        /// <summary>
        /// Takes the price, places the car of level lv in slot idx whatever the slot held before,
        /// raises both counters at index lv - 1 and saves each list. lv must be between 1 and
        /// numsCar.Count. Gold cannot go below zero because of the Gold setter.
        /// </summary>
        public static void BuyCar(int idx, int lv, BigInteger gold)
        {
            // 减钱
            GameData.Dynamic.Gold -= gold;
            // 买到车位上
            cells[idx] = lv;
            SaveCells();
            // 保存记录
            numsCar[lv - 1] ++;
            SaveNumCar();
            // 保存记录
            numsCarBuy[lv - 1] ++;
            SaveNumCarBuy();

            // Refreshes the buy-car button on the start page so it reflects the new gold and
            // counts.
            SingleMonoBehaviour<UIManager>.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE).bottom.RefreshBtnBuyCar();
        }

        /// <summary>
        /// 免费获得车辆（不扣金币）
        /// </summary>
        public static void BuyCar(int idx, int lv)
        {
            // A price of 0 leaves the balance unchanged, though the Gold setter still saves it.
            BuyCar(idx, lv, 0);
        }

        /// <summary>
        /// Picks a bracket from the current HB, and higher brackets give smaller random amounts
        /// rounded to two decimals. For example, HB 70 yields a value between 0.83 and 1.24, while
        /// HB below 66.66 or at least 99.5 yields 0.
        /// </summary>
        public static double RandomHB()
        {
            if(GameData.Dynamic.HB >= 66.66 && GameData.Dynamic.HB < 77)
            {
                return System.Math.Round(Random.Range(0.83f, 1.24f), 2);
            }
            else if(GameData.Dynamic.HB >= 77	&& GameData.Dynamic.HB <= 83)
            {
                return System.Math.Round(Random.Range(0.48f, 0.72f), 2);
            }
            else if(GameData.Dynamic.HB >= 83	&& GameData.Dynamic.HB <  88)
            {
                return System.Math.Round(Random.Range(0.2f,  0.3f),  2);
            }
            else if(GameData.Dynamic.HB >= 88	&& GameData.Dynamic.HB <  92)
            {
                return System.Math.Round(Random.Range(0.08f, 0.12f), 2);
            }
            else if(GameData.Dynamic.HB >= 92	&& GameData.Dynamic.HB <  95)
            {
                return System.Math.Round(Random.Range(0.04f, 0.06f), 2);
            }
            else if(GameData.Dynamic.HB >= 95	&& GameData.Dynamic.HB <  97)
            {
                return System.Math.Round(Random.Range(0.02f, 0.02f), 2);
            }
            else if(GameData.Dynamic.HB >= 97	&& GameData.Dynamic.HB <  99.5f)
            {
                return 0.01f;
            }

            return 0;
        }
        /// <summary>
        /// 这个是房间进入 随机时使用的 需要严格限制
        /// </summary>
        /// <returns></returns>
        public static double RandomHB_Center()
        {
            if(GameData.Dynamic.HB >= 66.66 && GameData.Dynamic.HB < 77)
            {
                return System.Math.Round(1.035, 2);
            }
            else if(GameData.Dynamic.HB >= 77	&& GameData.Dynamic.HB <= 83)
            {
                return System.Math.Round(0.6f, 2);
            }
            else if(GameData.Dynamic.HB >= 83	&& GameData.Dynamic.HB <  88)
            {
                return System.Math.Round(0.25f,  2);
            }
            else if(GameData.Dynamic.HB >= 88	&& GameData.Dynamic.HB <  92)
            {
                return System.Math.Round(0.1f,  2);
            }
            else if(GameData.Dynamic.HB >= 92	&& GameData.Dynamic.HB <  95)
            {
                return System.Math.Round(0.05f, 2);
            }
            else if(GameData.Dynamic.HB >= 95	&& GameData.Dynamic.HB <  97)
            {
                return System.Math.Round(0.02f, 2);
            }
            else if(GameData.Dynamic.HB >= 97	&& GameData.Dynamic.HB <  99.5f)
            {
                return 0.01f;
            }

            return 0;
        }
        /// <summary>
        /// Erases SaveGamePro data and every PlayerPrefs entry. The static fields in memory keep
        /// their values until Init loads the defaults again.
        /// </summary>
        public static void ResetNewPlayer()
        {
            SaveGame.Clear();
            PlayerPrefs.DeleteAll();
        }

        /// <summary>
        /// InitTime reads this stored time on the next launch to compute secOffLine and to detect a
        /// new day.
        /// </summary>
        public static void SaveTime()
        {
            SaveGame.Save(STR_TIME, DateTime.Now);
        }
        public static void SaveTimeLastSign()
        {
            SaveGame.Save(STR_TIME_LAST_SIGN, timeLastSign);
        }
        
        public static void SaveNextCar(int lv)
        {
            lvNextCar = lv;
            SaveGame.Save(STR_LV_NEXT_CAR, lvNextCar);
        }

        public static void SaveCells()
        {
            SaveGame.Save(STR_CELL, cells);
        }
        public static void SaveIndexCar()
        {
            SaveGame.Save(STR_INDEX_CAR, indexCar);
        }
        public static void SaveIndexSign()
        {
            SaveGame.Save(STR_INDEX_SIGN, IndexSign);
        }
        public static void SaveNewPlayer()
        {
            SaveGame.Save(STR_NEW_PLAYER, keyNewPlayer);
        }
        public static void SaveTimesDoubleReward()
        {
            SaveGame.Save(STR_TIMES_DOUBLE_REWARD, timesDoubleReward);
        }
        public static void SaveSecDoubleReward()
        {
            SaveGame.Save(STR_SEC_DOUBLE_REWARD, secDoubleReward);
        }
       
        /// <summary>
        /// Always stores false and does not change the newRedBag field, so the next Init loads
        /// false.
        /// </summary>
        public static void SaveNewRedBag()
        {
            SaveGame.Save(STR_RED_MPNEY, false);
        }
        public static void SaveFirstTurnTable()
        {
            SaveGame.Save(STR_FIRST_TURNTABLE, false);
        }
       
        public static void SaveKeysTask()
        {
            SaveGame.Save(STR_TASK, keysTask);
        }
        public static void SaveKeysAchievement()
        {
            SaveGame.Save(STR_ACHIEVEMENT, keysAchievement);
        }

        public static void SaveNumCar()
        {
            SaveGame.Save(STR_NUMS_CAR, numsCar);
        }
        public static void SaveNumCarBuy()
        {
            SaveGame.Save(STR_NUMS_CAR_BOUGHT, numsCarBuy);
        }
        public static void SaveNumBlendCar()
        {
            SaveGame.Save(STR_NUM_BLEND_CAR, numBlendCar);
        }
      
        public static void SaveFirstPlay()
        {
            SaveGame.Save(STR_FIRST_PLAY, keyFirstPlay);
        }
        public static void SaveKeyMusic()
        {
            SaveGame.Save(STR_KEY_MUSIC, keyMusic);
        }
        public static void SaveKeySound()
        {
            SaveGame.Save(STR_KEY_SOUND, keySound);
        }

        public static void SaveNumCellHB()
        {
            SaveGame.Save(STR_NUM_CELL_HB, numCellHB);
        }

        /// <summary>
        /// Stamps the current time before saving, so every call moves the stored value to now.
        /// </summary>
        public static void SaveTimeTip2Play()
        {
            timeTip2Play = DateTime.Now;
            SaveGame.Save(STR_TIME_TIP_2_PLAY, timeTip2Play);
        }
        
        /// <summary>
        /// Analytics state: one-time flags and level counters stored under their own keys, plus the
        /// ModelUM counters stored together under STR_UM.
        /// </summary>
        public static class UM
        {
            public static string STR_UM                         = "UM";
            public static string STR_UM_FRIST_ENTER_GAME_LOADING= "UM_FristEnterGameLoading";
            public static string STR_UM_TASK_UI                 = "UM_TaskUI";
            public static string STR_UM_SIGN_INU                = "UM_sign_inu";
            public static string STR_UM_LEVEL_START             = "UM_level_start";
            public static string STR_UM_LEVEL_WIN               = "UM_level_win";
            public static string STR_UM_LEVEL_FAIL              = "UM_level_fail";
            public static string STR_UM_REVIVE                  = "UM_revive";
            public static string STR_UM_SIGN_IN                 = "UM_sign_in";
            public static string STR_UM_DOUBLE_REWARD           = "UM_double_reward";

            public static bool keyFristEnterGameLoading;
            public static bool keyTaskUI;
            public static bool keySignUI;
            public static bool keyDoubleReward;
            
            public static int levelStart;
            public static int levelWin;// 获得奖励之前 保存的
            public static int levelFail;
            public static int levelRevive;
            public static int indexSignUM;
            
            public static ModelUM data;
            
            public static void InitUM()
            {
                keyFristEnterGameLoading    = SaveGame.Load<bool>(STR_UM_FRIST_ENTER_GAME_LOADING, true);
                // With nothing saved, a fresh ModelUM with every counter at 0 is used, so every
                // once-only event is still pending.
                data                        = SaveGame.Load(STR_UM, new ModelUM());
                keyTaskUI                   = SaveGame.Load<bool>(STR_UM_TASK_UI,   true);
                keySignUI                   = SaveGame.Load<bool>(STR_UM_SIGN_INU,   true);
                keyDoubleReward             = SaveGame.Load<bool>(STR_UM_DOUBLE_REWARD,   true);
                levelStart                  = SaveGame.Load<int>(STR_UM_LEVEL_START,0);
                levelWin                    = SaveGame.Load<int>(STR_UM_LEVEL_WIN,0);
                levelFail                   = SaveGame.Load<int>(STR_UM_LEVEL_FAIL,0);
                levelRevive                 = SaveGame.Load<int>(STR_UM_REVIVE,0);
                // The default of -1 differs from any sign-in index of 0 or more, so the first
                // index always counts as new.
                indexSignUM                 = SaveGame.Load<int>(STR_UM_SIGN_IN, -1);
            }

            public static void SaveKeyFristEnterGameLoading()
            {
                SaveGame.Save(STR_UM_FRIST_ENTER_GAME_LOADING,  keyFristEnterGameLoading);
            }
            public static void SaveKeyTaskUI()
            {
                SaveGame.Save(STR_UM_TASK_UI,  keyTaskUI);
            }
            public static void SaveKeySignUI()
            {
                SaveGame.Save(STR_UM_SIGN_INU,  keySignUI);
            }

            public static void SaveLevelStart()
            {
                SaveGame.Save(STR_UM_LEVEL_START,levelStart);
            }
            public static void SaveLevelWin()
            {
                SaveGame.Save(STR_UM_LEVEL_WIN,levelWin);
            }
            public static void SaveLevelFail()
            {
                SaveGame.Save(STR_UM_LEVEL_FAIL,levelFail);
            }
            public static void SaveLevelRevive()
            {
                SaveGame.Save(STR_UM_REVIVE,levelRevive);
            }
            public static void SaveIndexSignUM()
            {
                SaveGame.Save(STR_UM_SIGN_IN,indexSignUM);
            }
            public static void SaveDoubleReward()
            {
                SaveGame.Save(STR_UM_DOUBLE_REWARD,keyDoubleReward);
            }
            /// <summary>
            /// Writes the whole ModelUM asynchronously. Callers change fields on data first and
            /// then call this; a change made without this call is not saved.
            /// </summary>
            public static void SaveUM()
            {
                SaveGame.SaveAsync(STR_UM, data);
            }
        }
    }
}

/// <summary>
/// Saved and loaded as a single object under UM.STR_UM. Counters such as car_lvmax and
/// ahcieve_daily act as guards so that an analytics event is recorded once per value.
/// </summary>
public class ModelUM
{
    public int level1_start;
    public int point_start_game;
    public int level1_win;
    public int Guide;
    public int level2_start;
    public int level2_restartp;
    public int level2_restartu;
    public int level2_win;
    public int level_startp;
    public int level_startu;
    public int level_restartp;
    public int level_restartu;
    public int revive_showp;
    public int revive_showu;
    public int fail_againp;
    public int fail_againu;
    public int level_failp;
    public int level_failu;
    public int level_win;
    public int car_lvmax;
    public int free_upgrade_show;
    public int free_upgrade;
    public int add_gold_show;
    public int add_gold_click;
    public int get_goldp;
    public int get_goldu;
    public int quicken_shwop;
    public int quicken_shwou;
    public int quicken_getp;
    public int quicken_getu;
    public int shop_showp;
    public int shop_showu;
    public int shop_buy;
    public int shop_video_buy;
    public int nav;
    public int daily_show;
    public int ahcieve_daily;
    public int daily_get;
    public int gift_show;
    public int gift_get;
    public int lottery_show;
    public int lottery_join;
    public int lottery_video;
    public int offline_show;
    public int offline_double;

    /// <summary>
    /// Every counter starts at 0, which is also the value InitUM relies on when no save exists.
    /// </summary>
    public ModelUM()
    {
        level1_start            = 0;
        point_start_game        = 0;
        level1_win              = 0;
        Guide                   = 0;
        level2_start            = 0;
        level2_restartp         = 0;
        level2_restartu         = 0;
        level2_win              = 0;
        level_startp            = 0;
        level_startu            = 0;
        level_restartp          = 0;
        level_restartu          = 0;
        revive_showp            = 0;
        revive_showu            = 0;
        fail_againp             = 0;
        fail_againu             = 0;
        level_failp             = 0;
        level_failu             = 0;
        level_win               = 0;
        car_lvmax               = 0;
        free_upgrade_show       = 0;
        free_upgrade            = 0;
        add_gold_show           = 0;
        add_gold_click          = 0;
        get_goldp               = 0;
        get_goldu               = 0;
        quicken_shwop           = 0;
        quicken_shwou           = 0;
        quicken_getp            = 0;
        quicken_getu            = 0;
        shop_showp              = 0;
        shop_showu              = 0;
        shop_buy                = 0;
        shop_video_buy          = 0;
        nav                     = 0;
        daily_show              = 0;
        ahcieve_daily           = 0;
        daily_get               = 0;
        gift_show               = 0;
        gift_get                = 0;
        lottery_show            = 0;
        lottery_join            = 0;
        lottery_video           = 0;
        offline_show            = 0;
        offline_double          = 0;
    }
}
#endregion
