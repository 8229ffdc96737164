/*
 * Checks the first start and restarts: the hub's initial level and gold and their persistence
 * across runs, plus the offline box and the analytics events recorded when starting with ads.
 */
using System;
using System.Collections.Generic;
using BayatGames.SaveGamePro;
using GameUtilitySpace;
using Xunit;

namespace Tests
{
    public class StartTests : Scene
    {
        [Fact]
        public void FirstStartShowsLevelOneAndGoldAndRestoresAfterQuit()
        {
            Start();
            var hub = Do("show");
            Assert.Contains("[UIFP]", hub);
            Assert.Contains("textLevel: 第1关", hub);
            Assert.Contains("textGold: 8.9k", hub);
            Assert.Equal(1, GameData.Dynamic.cells[0]);

            GameData.Dynamic.Gold += 1000;
            Start();
            // The 1000 added before the restart turns 8.9k into 9.9k, so gold is saved across
            // runs.
            Assert.Contains("textGold: 9.9k", Do("show"));
            Assert.Equal(1, GameData.Dynamic.cells[0]);
        }

        [Fact]
        public void StartWithAdsOnANewDayAndWithTheTopCarRecordsItsEvents()
        {
            Start();
            GameData.Dynamic.IndexSign = 1;
            GameData.Dynamic.SaveIndexSign();
            // A saved time a day back makes the offline box appear on the next start.
            SaveGame.Save(GameData.Dynamic.STR_TIME, DateTime.Now.AddDays(-1));
            Start(keyAd: true);
            Assert.Contains("[BoxOffLine]", Do("show"));

            GameData.Dynamic.LVCar = 50;
            Start(keyAd: true);
            var events = SaveGame.Load<List<string>>(UMCheck.STR_UM_CHECK);
            Assert.Contains("ahcieve_daily|1", events);
            // With LVCar set to 50 and a restart, car_lvmax is recorded with that level.
            Assert.Contains("car_lvmax|50", events);
        }
    }
}
