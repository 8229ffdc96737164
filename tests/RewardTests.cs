/*
 * Checks the reward paths outside races: offline earnings, sign-in, tasks and achievements, the
 * turntable, the red-packet rain, and the red-packet, money and cash pages. A test often edits
 * saved values through SaveGame or GameData.Dynamic and then calls Start again, so the game
 * reloads them as a new process would. Payouts are read as differences in GameData.Dynamic.Gold or
 * as exact GameData.Dynamic.HB values. Page contents are matched against the text from show. With
 * keyAd the ad calls show up in the log captured by Logged.
 */
using System;
using System.Collections.Generic;
using BayatGames.SaveGamePro;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RewardTests : Scene
    {
        [Fact]
        public void OfflineOverTenHoursPaysEightHoursAndX3PaysTwoMore()
        {
            Start();
            // A saved time nine hours back is not enough for the offline box on the next start.
            SaveGame.Save(GameData.Dynamic.STR_TIME, DateTime.Now.AddHours(-9));
            Start();
            Assert.DoesNotContain("[BoxOffLine]", Do("show"));

            // Eleven hours back passes the ten-hour threshold, so this start shows the box.
            SaveGame.Save(GameData.Dynamic.STR_TIME, DateTime.Now.AddHours(-11));
            Start();
            Assert.Contains("textReward: 57.6k", Do("show")); // 8 h of the level-1 car's 2 gold/s, paid once on opening
            var gold = GameData.Dynamic.Gold;
            Do("tap btn3Reward");
            // x3 adds two more payouts of 57 600 on top of the one paid at opening; the 10 of
            // slack covers income earned in the meantime.
            Assert.InRange((long)(GameData.Dynamic.Gold - gold), 2 * 57600, 2 * 57600 + 10);
            Do("wait 1");
            // A second after the tap the box has closed.
            Assert.DoesNotContain("[BoxOffLine]", Do("show"));

            // The offline time is saved again before this start so the box appears once more, now
            // with ads enabled.
            SaveGame.Save(GameData.Dynamic.STR_TIME, DateTime.Now.AddHours(-11));
            Start(keyAd: true);
            Assert.Contains("广告视频:lxjl_video", Logged(() => Do("tap btn3Reward"))); // x3 plays the video as x2 does
        }

        [Fact]
        public void SignInPaysTheDaysGoldOnceADay()
        {
            Start();
            Do("tap btnSign"); // side bar
            Do("tap btnSign"); // the page's
            Assert.Contains("awardType: 8小时金币收益", Do("show"));
            var gold = GameData.Dynamic.Gold;
            Do("tap btnClose");
            Do("wait 1");
            // Closing the award pays 57 600, the same as the offline amount, with 100 of slack for
            // income during the wait.
            Assert.InRange((long)(GameData.Dynamic.Gold - gold), 57600, 57700);
            Do("tap btnSign");
            // A second sign-in on the same day is refused by the command layer.
            Assert.StartsWith("refused", Do("tap btnSign"));
            Do("tap day1");
            // Tapping day1 leaves the sign index at 1, where the first sign-in put it.
            Assert.Equal(1, GameData.Dynamic.IndexSign);

            // a new day (the new-player packet taken): the hub opens the sign-in page by itself
            GameData.Dynamic.timeLastSign = DateTime.Now.AddDays(-1);
            GameData.Dynamic.SaveTimeLastSign();
            GameData.Dynamic.SaveNewRedBag();
            Start();
            Assert.Contains("[SignPage]", Do("show"));
            Do("tap btnSign");
            // The second day's award label differs from day one's, showing that the sign index
            // advanced.
            Assert.Contains("awardType: 12小时金币收益", Do("show"));
        }

        [Fact]
        public void FiveMergesMakeTheTaskClaimableAndCarsOwnedTheAchievement()
        {
            Start();
            // Five level-1 cars fill cells 0 to 4 and cells 5 to 9 are emptied, so the five
            // purchases fill cells 5 to 9.
            for (int i = 0; i < 5; i++) GameData.Dynamic.cells[i] = 1;
            for (int i = 5; i < 10; i++) GameData.Dynamic.cells[i] = 0;
            GameData.Dynamic.SaveCells();
            GameData.Dynamic.LVCar = 2;
            SaveGame.Save(GameData.Dynamic.STR_ACHIEVEMENT, new List<bool>()); // saved before the table had its rows
            Start();
            for (int i = 0; i < 5; i++) Do("tap btnBuyCar");
            // The drags pair cells 0-1, 2-3, 4-5, 6-7 and 8-9, each merging two equal cars, for
            // five merges in all.
            for (int i = 0; i < 10; i += 2) Do($"drag Cell{i}/Car Cell{i + 1}/Car");
            Assert.Equal(5, GameData.Dynamic.numBlendCar);

            Do("tap btnTask");
            var gold = GameData.Dynamic.Gold;
            Do("tap task0/Button");
            // task0 pays 20 000 gold, with 10 of slack.
            Assert.InRange((long)(GameData.Dynamic.Gold - gold), 20000, 20010);
            Do("tap task1/Button");
            // task1 opens a red-packet page rather than paying gold.
            Assert.Contains("textType: 任务红包", Do("show"));
            Do("tap btnBack");
            Do("tap btnTask");
            Do("tap achievement0/Button"); // 5 level-1 cars bought
            Assert.Contains("textType: 成就红包", Do("show"));
            // After the task packet and the achievement packet, HB stands at 0.02.
            Assert.Equal(0.02f, GameData.Dynamic.HB, 3);
        }

        [Fact]
        public void TurntableSpinPaysItsPrizeAndFiveSpinsOpenTheGift()
        {
            Start();
            Do("tap turntableBtn");
            Do("tap btnBegin"); // the first spin lands on slot 1: next win x2
            Do("wait 3");
            Assert.Contains("awardType: 通关奖励翻倍", Do("show"));
            Do("tap btnClose");
            Do("wait 1");
            // The x2 prize is held in GameManager.rateWinGold.
            Assert.Equal(2, (int)GameManager.Instance.rateWinGold);
            // Four ad spins follow the free one, five in all, which makes the gift claimable.
            for (int i = 0; i < 4; i++)
            {
                Do("tap adGetBtn");
                Do("wait 3");
                Do("tap btnClose");
                Do("wait 1");
            }
            Assert.Contains("times: 可领奖", Do("show"));
            Do("tap canBtn");
            Assert.Contains("[GetAwardPage]", Do("show"));
            // Claiming the gift resets the spin count Turn to 0, and the counter text goes back to
            // its starting form.
            Assert.Equal(0, GameData.Dynamic.Turn);
            Do("tap btnClose");
            Do("wait 1");
            Assert.Contains("times: 再抽5次可领奖", Do("show"));
        }

        [Fact]
        public void RainCountsTappedPacketsPaysHBAndTheHubButtonCountsDown()
        {
            Start();
            Do("tap hbRainBtn");
            Do("wait 2.5");
            Do("tap hb");
            Do("wait 0.3");
            Do("tap hb");
            // Both taps on hb during the rain are counted on the page.
            Assert.Contains("已经接到2个红包", Do("show"));
            // After 10 more seconds the rain has ended and its result page is open.
            Do("wait 10");
            Assert.Contains("textType: 红包雨红包", Do("show"));
            Assert.Equal(0.01f, GameData.Dynamic.HB); // below 66.66 the draw is 0 and the floor pays 0.01
            Do("tap btn2Play");
            var hub = Do("show");
            Assert.Contains("textHBRainCountdown: 04:", hub);
            // Back on the hub, the rain button is off and its countdown starts at 04:.
            Assert.Contains("<hbRainBtn> (off)", hub);
        }

        [Fact]
        public void MoneyPageDoubleSuperCashAndBackReturnWhereTypeQuitSays()
        {
            Start();
            UIManager.Instance.PushPanel(UIPanelType.GET_8CARPAGE); // as UIFPBottom.Buy8CarHBOK opens it
            Do("wait 3.5");
            Do("tap ADBtn");
            Do("tap btnDouble");
            Do("tap btnSuper");
            Assert.Equal(0.01f * 6, GameData.Dynamic.HB, 3); // base, one more, four more
            Do("tap btn2Play"); // typeQuit OPENHB_PAGE: to the hub, the new-player packet done
            // btn2Play leaves every Get page and clears newRedBag.
            Assert.DoesNotContain("[Get", Do("show"));
            Assert.False(GameData.Dynamic.newRedBag);

            UIManager.Instance.PushPanel(UIPanelType.GET_8CARPAGE); // as UIFPBottom.Buy8CarHBOK opens it
            Do("wait 3.5");
            Do("tap ADBtn");
            Do("tap btnGetCash");
            // btnGetCash leads to the cash page; exiting it also leaves no Get page open.
            Assert.Contains("[CashPage]", Do("show"));
            Do("tap exitBtn");
            Assert.DoesNotContain("[Get", Do("show"));
        }

        [Fact]
        public void CashPageShowsBalanceAndWhatIsMissingToAHundred()
        {
            Start();
            GameData.Dynamic.HB = 37.5f;
            Do("tap cashBtn");
            var show = Do("show");
            // 62.50 is 100 − 37.5, shown with two decimals, while the balance shows one.
            Assert.Contains("InfoText: 还差62.50元可提现100元", show);
            Assert.Contains("textBalance: 37.5元", show);
            Do("tap cashBtn"); // the page's: too little to withdraw
            Assert.Contains("<moneyNot>", Do("show"));
            Do("tap exitBtn");
            // exitBtn closes the cash page.
            Assert.DoesNotContain("[CashPage]", Do("show"));
        }

        [Fact]
        public void RedPacketPagesPayWhenPushed()
        {
            Start();
            // The static type is set before the push and decides which packet the page pays.
            OpenHBPage.type = OpenHBPage.TypeHB.NewPlayer;
            UIManager.Instance.PushPanel(UIPanelType.OPENHB_PAGE);
            Do("tap btnAD");
            Assert.Contains("textType: 新人红包", Do("show"));
            // The new-player packet leaves HB at exactly 66.66.
            Assert.Equal(66.66f, GameData.Dynamic.HB);
            Do("tap btn2Play");

            OpenHBPage.type = OpenHBPage.TypeHB.Cell;
            UIManager.Instance.PushPanel(UIPanelType.OPENHB_PAGE);
            Assert.StartsWith("refused", Do("tap btnBack")); // held back for 3 s
            Do("wait 3.5");
            Do("tap btnAD");
            Assert.Contains("textType: 车位红包", Do("show"));
            Assert.InRange(GameData.Dynamic.HB, 66.66f + 0.83f, 66.66f + 1.24f); // the 66.66-77 band

            // no panel type opens the unlock-car and upgrade red packets: shown by hand on the canvas
            UnlockCarNoHBPage.lvCar = 2;
            // Each tuple names the prefab under Resources/UIPanel, the button that opens its
            // packet and the label expected.
            foreach (var (page, button, title) in new[] { ("UnlockCarPage", "btnHB", "新车红包"), ("UpgradePage", "btnGetReward", "升级红包") })
            {
                // Each pass first closes the page left open by the step before.
                Assert.StartsWith("tapped", Do("tap btnBack"));
                var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UIPanel/" + page), GameObject.Find("Canvas").transform);
                // OnEnter is called directly because no PushPanel call opens these pages.
                go.GetComponent<BasePanel>().OnEnter();
                Do("wait 0.5");
                Do("tap " + button);
                Assert.Contains("textType: " + title, Do("show"));
            }
        }
    }
}
