/*
 * Covers the dividend module and the ad controls. It checks lottery parts merging into a dividend
 * car, level milestones, the next-day reward, once-only analytics events, and interstitial
 * switches read from GAME_AD_SWITCHES. Counts are read through GameShare_Data.Instance and
 * GameShareRedInfoSender statics. Several tests restart with Start so saved values and singletons
 * reload. Ad behaviour is observed through callbacks passed to AdControl.Instance and through log
 * lines captured with Logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BayatGames.SaveGamePro;
using GameUtilitySpace;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ShareTests : Scene
    {
        /// <summary>
        /// The five part kinds the lottery draws and the merge consumes, one of each per car.
        /// </summary>
        static readonly Share_MergeType[] parts =
            { Share_MergeType.Ranliao, Share_MergeType.Chuandong, Share_MergeType.Wolun, Share_MergeType.Danqi, Share_MergeType.Yinqin };

        [Fact]
        public void LotteryPartsMergeIntoDividendCarShownOnMainPanel()
        {
            Start();
            Assert.Contains("textShareBonusTip: 再闯10关即可提现", Do("show"));
            Do("tap btnShareBonus");
            var main = Do("show");
            Assert.Contains("PlayerInfo: 0", main);
            Assert.Matches(@"TodayAllEarn: \d+(\.\d+)?元", main);
            var ranking = Regex.Matches(main, @"ShareBonus: (\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToList();
            Assert.NotEmpty(ranking);
            // The ShareBonus figures on the panel must already be in descending order.
            Assert.Equal(ranking.OrderByDescending(n => n), ranking);

            // The first five draws give each kind once; each opens the reward panel.
            for (int i = 0; i < 5; i++)
            {
                // Each draw closes the panel, so it is reopened from the second draw on.
                if (i > 0) Do("tap btnShareBonus");
                Do("tap ClickBtn");
                Do("wait 2.5");
                Assert.Contains("[ShareBonusSystem_Reward]", Do("show"));
            }
            var reward = UnityEngine.Object.FindObjectOfType<ShareBonusSystem_Reward>();
            // Each of the five kinds was drawn exactly once.
            Assert.All(parts, p => Assert.Equal(1, GameShare_Data.Instance.GetTypeNumber(p)));

            Do("tap ShareBonusSystem_Reward/SkipBtn");
            Do("tap MergeBtn");
            Assert.Contains("Info: 当前已经拥有分红超跑 x1 辆", Do("show"));
            // The merge uses one of each kind, leaving every count at 0.
            Assert.All(parts, p => Assert.Equal(0, GameShare_Data.Instance.GetTypeNumber(p)));
            Do("tap Skip_Fenhong");
            // Skipping the merge animation shows the owned dividend cars rising to 1.
            Assert.Contains("PlayerInfo: 1", Do("show"));

            // a new scene: the old panel and part card no longer follow the counts
            GameShare_Data data = GameShare_Data.Instance;
            // The old panel's Text and the part card's Info are kept across the restart, so
            // changing the new run's counters must leave their text as it was.
            Text earn = UnityEngine.Object.FindObjectOfType<ShareBonusSystem_Main>().TodayAllEarn, info = reward.MShowFrame.Info;
            string earnShown = earn.text, infoShown = info.text;
            Start();
            GameShareRedInfoSender.TodayAllEarn.Value += 1;
            foreach (var count in new[] { data.RanliaoNumber, data.ChuandongNumber, data.WolunNumber, data.DanqiNumber, data.YinqinNumben }) count.Value += 3;
            Assert.Equal(earnShown, earn.text);
            Assert.Equal(infoShown, info.text);
        }

        [Fact]
        public void LevelGivesDividendCarAndNextDayRewardIsClaimedOnce()
        {
            Start(keyAd: true);
            SaveGame.Save("GAME_DIC_ISSHOWSHAREBONUS", new Dictionary<int, bool> { { 1, false } }); // saved before the table grew
            Start(keyAd: true);
            GameData.Dynamic.Level = 7;
            // At level 7 the tip counts down to the next cash-out level, and at 11 to the next
            // dividend car.
            Assert.Contains("textShareBonusTip: 再闯4关即可提现", Do("show"));
            GameData.Dynamic.Level = 11;
            Assert.Contains("textShareBonusTip: 再闯5关获得分红跑车", Do("show"));
            GameData.Dynamic.Level = 16;     // level 15 finished: its dividend car, once
            Do("wait 0.1");
            Assert.Contains("Info: 当前已经拥有分红超跑 x1 辆", Do("show"));
            Assert.Equal(20, GameShare_Data.Instance.ShareBonusTarget); // the next dividend level
            Start(keyAd: true);
            // After a restart the owned dividend car count is 1 and no reward panel appears that
            // day.
            Assert.Equal(1, GameShareRedInfoSender.PlayerShareBonus.Value);
            Assert.DoesNotContain("[ShareBonusRewardPanel]", Do("show"));

            var info = SaveGame.Load<GameShareRed.ShareInfoMgr>("GameModule_ShareBonus");
            // Moving LastLoginTime back a day makes the next start offer the daily reward.
            info.TodayInfo.LoginDaysInfo.LastLoginTime = info.TodayInfo.LoginDaysInfo.LastLoginTime.AddDays(-1);
            SaveGame.Save("GameModule_ShareBonus", info);
            Start(keyAd: true);
            Assert.Contains("Text1: 0.01元", Do("show"));
            Do("tap DoubleBtn");     // the rewarded video pays twice the amount
            Assert.Equal(0.02f, GameData.Dynamic.HB, 3);
            Assert.DoesNotContain("[ShareBonusRewardPanel]", Do("show"));
            Start(keyAd: true);
            // A further start on the same day shows no panel, so the reward is claimed only once.
            Assert.DoesNotContain("[ShareBonusRewardPanel]", Do("show"));
            GameData.Dynamic.HB = 90;
            Assert.Equal(0.1, GameData.Dynamic.RandomHB_Center(), 3); // the 88-92 band's centre
        }

        [Fact]
        public void AdsPayRewardsNotPurchasesAndRecordOnceEventsOnce()
        {
            Start(keyAd: true);
            Do("tap cashBtn");
            Start(keyAd: true);
            Do("tap cashBtn");
            var events = SaveGame.Load<List<string>>(UMCheck.STR_UM_CHECK);
            // The cash page was opened in two runs, yet withdrawal is recorded once, and the
            // first-loading event is recorded once though Start ran several times.
            Assert.Single(events, "withdrawal|");
            Assert.Single(events, "FristEnterGameLoading|1");

            bool paid = false;
            AdControl.Instance.BuyItem("buy", () => paid = true);
            AdControl.Instance.ShowNoAd("noAd", () => paid = true);
            // Neither BuyItem nor ShowNoAd runs its callback.
            Assert.False(paid);
        }

        [Fact]
        public void AdServerSwitchesFromTheSettingGateInterstitials()
        {
            // From level 2 every 2nd level_up request; the store's interstitial at level 3 and every 2nd level after.
            Environment.SetEnvironmentVariable("GAME_AD_SWITCHES", "level_up=2,2;half_shop=3,2");
            try
            {
                // The startup log must echo the parsed level_up switch.
                Assert.Contains("插页id:level_up---开启关卡:2---播放间隔:2", Logged(() => { Start(keyAd: true); Do("wait 2"); }));
                int shown = 0;
                AdControl.Instance.ShowIntAd("level_up", () => shown++);
                // On level 1, level_up is below its opening level and nothing is shown.
                Assert.Equal(0, shown);
                GameData.Dynamic.Level = 2;
                for (int i = 0; i < 3; i++) AdControl.Instance.ShowIntAd("level_up", () => shown++);
                // At level 2, three requests produce two shows.
                Assert.Equal(2, shown);
                AdControl.Instance.ShowIntAd("home", () => shown++);
                // home has no switch entry and is shown at once.
                Assert.Equal(3, shown);

                var shownAt = new List<int>();
                foreach (var level in new[] { 2, 3, 4, 5 })
                {
                    GameData.Dynamic.Level = level;
                    // Each store visit's log is searched for the half_shop interstitial call.
                    if (Logged(() => { Do("tap btnStore"); Do("tap btnClose"); Do("wait 1"); }).Contains("CallAndroidFunc showIntAd half_shop")) shownAt.Add(level);
                }
                // Shows at 3 and 5 match opening level 3 with an interval of 2.
                Assert.Equal(new[] { 3, 5 }, shownAt);
            }
            finally
            {
                // The variable is cleared in finally so later tests start without switches.
                Environment.SetEnvironmentVariable("GAME_AD_SWITCHES", null);
            }
        }
    }
}
