/*
 * Tests the car lot, store, double-income boost, gift boxes, airdrop, car chooser and upgrade
 * offer. StartWith saves a game past the guide with chosen values in the twelve cells and
 * restarts, so each test begins from a known lot. Cells are read directly from
 * GameData.Dynamic.cells. Small numbers match car levels, and some larger values hold boxes that
 * later open or pay.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    public class ShopTests : Scene
    {
        /// <summary>A saved game past the guide with these cars (the rest of the 12 cells empty), started again.</summary>
        void StartWith(int lvCar, int[] cells, bool keyAd = false)
        {
            Start();
            // Cells past the end of the given array are set to 0, empty.
            for (int i = 0; i < 12; i++) GameData.Dynamic.cells[i] = i < cells.Length ? cells[i] : 0;
            GameData.Dynamic.SaveCells();
            GameData.Dynamic.LVCar = lvCar;
            // IndexCar is lvCar − 1, so StartWith(5, …) selects index 4.
            GameData.Dynamic.IndexCar = lvCar - 1;
            // keyNewPlayer −1, saved before the restart, marks the guide as done.
            GameData.Dynamic.keyNewPlayer = -1;
            GameData.Dynamic.SaveNewPlayer();
            Start(keyAd);
        }

        [Fact]
        public void StoreRowPaysItsPriceAndTheAdRowDropsItsCarInAGiftBox()
        {
            StartWith(5, new[] { 5 }, keyAd: true);
            Do("tap btnStore");
            // With the top car at level 5, the Item2 row costs 484.
            Assert.Contains("textPrice: 484", Do("show"));
            var gold = GameData.Dynamic.Gold;
            Do("tap Item2/btnBuy");
            Assert.Equal(gold - 484, GameData.Dynamic.Gold);
            // The bought level-3 car lands in cell 1, the first empty one.
            Assert.Equal(3, GameData.Dynamic.cells[1]);

            Do("tap Item3/btnAD");
            int box = GameData.Dynamic.cells.IndexOf(300);
            // The ad row puts a 300 in a cell after 1.
            Assert.True(box > 1);
            Do("tap btnBuyCar");   // the lot refreshes while the box falls
            Do("wait 11");         // it lands and opens itself
            // Once the box lands it opens into a level-4 car in the same cell.
            Assert.Equal(4, GameData.Dynamic.cells[box]);
        }

        [Fact]
        public void DoubleIncomeDoublesOutputAndCountsDownOnTheHub()
        {
            Start();
            Do("wait 1");
            Do("tap btnDoubleReward");
            Do("wait 1");
            Do("tap btnFreeGreen");
            Do("wait 2");
            var hub = Do("show");
            // With the boost, the hub shows 4 per second, twice the level-1 car's 2 gold/s, and
            // secDoubleReward sits just under 360 after the waits.
            Assert.Contains("textGoldAddSpeed: 4/秒", hub);
            Assert.Contains("textBtnDoubleReward: 5:5", hub);
            Assert.InRange(GameData.Dynamic.secDoubleReward, 350, 359);
        }

        [Fact]
        public void GiftBoxesOpenIntoCarsAndRedPacketsAndTheStageAirdropPaysGold()
        {
            StartWith(5, new[] { 5, 100, 200, 400 });
            Do("tap Cell3/GiftBox/btn");
            Assert.Contains("textType: 天降红包", Do("show"));
            Assert.Equal(0.01f, GameData.Dynamic.HB);
            // The 400 box in cell 3 pays a 0.01 red packet and empties its cell.
            Assert.Equal(0, GameData.Dynamic.cells[3]);
            Do("tap btnBack");

            Do("wait 11");
            Assert.Equal(4, GameData.Dynamic.cells[1]);
            // Within 11 s the 100 in cell 1 has become a level-4 car, while the 400 in cell 2
            // stays.
            Assert.Equal(400, GameData.Dynamic.cells[2]);

            Do("wait 80");
            Do("tap airdrop/btn");
            Assert.Contains("awardType: 24小时金币收益", Do("show"));
            var gold = GameData.Dynamic.Gold;
            Do("tap btnClose");
            Do("wait 1");
            // In integer arithmetic, 86400 / 5 × 194 = 17 280 × 194 = 3 352 320.
            Assert.True(GameData.Dynamic.Gold - gold > 86400 / 5 * 194);
        }

        [Fact]
        public void ChooseCarPicksOnlyAnUnlockedCar()
        {
            StartWith(5, new[] { 5 });
            Do("tap btn2ChooseCar");
            Assert.Contains("lvText: Lv.5", Do("show"));
            Do("drag Stage btnBack");
            var next = Do("show");
            Assert.Contains("lvText: Lv.6", next);
            // Lv.6 is above the saved LVCar of 5, so btnSelect is off.
            Assert.Contains("<btnSelect> (off)", next);
            Do("drag Stage btnSelect");
            Do("drag Stage btnSelect");
            Do("tap btnSelect");
            Assert.Equal(3, GameData.Dynamic.IndexCar);
            // Two drags the other way from Lv.6 reach Lv.4, index 3, which both GameData.Dynamic
            // and UIFP then hold.
            Assert.Equal(3, UIFP.indexCar);
        }

        [Fact]
        public void CarUpgradeOfferRaisesTheBoughtCar()
        {
            StartWith(12, new[] { 12 });
            // The loop tries at most 40 purchases, stopping as soon as the offer box appears.
            for (int n = 0; n < 40 && !Do("show").Contains("[BoxCarUpgrade]"); n++)
            {
                // Gold for level 9 only, the lowest the offer takes; the lot emptied again.
                for (int i = 1; i < 12; i++) GameData.Dynamic.cells[i] = 0;
                GameData.Dynamic.numsCarBuy[8] = 0;
                GameData.Dynamic.Gold = 100000;
                Do("wait 0.1");
                Do("tap btnBuyCar");
            }
            Assert.Contains("textNewCarLv: Lv.10", Do("show"));
            Do("tap btnUpgrade");
            // The upgrade puts a level-10 car in cell 1, where the purchase landed.
            Assert.Equal(10, GameData.Dynamic.cells[1]);
        }
    }
}
