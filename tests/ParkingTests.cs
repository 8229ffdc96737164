/*
 * Plays the parking hub through scripted commands: taps, drags, waits, key presses and reads of
 * the UI. Each test then checks the saved game state. It covers buying, merging, moving, swapping
 * and selling cars, gold earned over time, the new-player guide, the side bar, settings and the
 * quit box. Restart writes chosen values into the save and starts again, so each case starts from
 * a known layout.
 */
using Xunit;

namespace Tests
{
    public class ParkingTests : Scene
    {
        /// <summary>
        /// The hub is the start-page panel, looked up anew on each access.
        /// </summary>
        static UIFP Hub => UIManager.Instance.FindPanle<UIFP>(UIPanelType.START_PAGE);

        /// <summary>Starts again on the saved state after setting level, guide step, top car and cells.</summary>
        void Restart(int level, int keyNewPlayer, int lvCar, params int[] cells)
        {
            // The first Start resets the game so the values below are written over a fresh state.
            // The second Start reloads from what was saved.
            Start();
            GameData.Dynamic.Level = level;
            GameData.Dynamic.keyNewPlayer = keyNewPlayer;
            GameData.Dynamic.SaveNewPlayer();
            GameData.Dynamic.LVCar = lvCar;
            for (int i = 0; i < cells.Length; i++) GameData.Dynamic.cells[i] = cells[i];
            GameData.Dynamic.SaveCells();
            Start();
        }

        [Fact]
        public void BuyCarPaysPlacesRaisesPriceTipsWhenFullAndBuyGoldBoxPays()
        {
            Start();
            // One purchase costs 100 of the starting 8888 gold, fills cell 1 with a level-1 car
            // and raises the next price to 110.
            Assert.Equal("tapped btnBuyCar", Do("tap btnBuyCar"));
            Assert.Equal(8888 - 100, (int)GameData.Dynamic.Gold);
            Assert.Equal(1, GameData.Dynamic.cells[1]);
            Assert.Contains("textBtnBuy: 110", Do("show"));
            Do("tap btnBuyCar");
            // The second purchase finds no empty cell and shows the full-lot tip.
            Assert.Contains("txtTip: 车位已满", Do("show"));

            // The layout is level 1, guide step −1 (the value the guide ends at), top car level 3
            // and cells {3, 0}. With only 10 gold, the ad gold box is opened and its reward is
            // added on btnGot.
            Restart(1, -1, 3, 3, 0);
            GameData.Dynamic.Gold = 10;
            Do("wait 0.1");
            Do("tap btnADBuyGold");
            Assert.Contains("[BoxBuyGold]", Do("show"));
            Do("tap btnGot");
            Assert.Equal(10 + (int)BoxBuyGold.num, (int)GameData.Dynamic.Gold);

            // owning only level-1 cars the box offers five level-1 prices
            Restart(1, -1, 1, 1, 0);
            GameData.Dynamic.Gold = 10;
            Do("wait 0.1");
            Do("tap btnADBuyGold");
            Assert.Contains("[BoxBuyGold]", Do("show"));
            Assert.Equal(Hub.bottom.GetCarPrice(1) * 5, BoxBuyGold.num);

            // the next car is the affordable level of best output per price: level 3, much bought, loses to 4
            Restart(2, -1, 6, 6, 0);
            // Index 2 is the purchase count of level 3 cars. With 20 of them bought, level 4 gives
            // more output per price.
            GameData.Dynamic.numsCarBuy[2] = 20;
            GameData.Dynamic.Gold = 8888;
            Do("wait 0.1");
            Assert.Equal(4, Hub.bottom.lvNextCar);
        }

        [Fact]
        public void DragMergesMovesSwapsAndSells()
        {
            Start();
            Do("tap btnBuyCar");
            // Dropping a car on a button that is not a cell leaves both cars where they were.
            Do("drag Cell1/Car btnStartGame");
            Assert.Equal(new[] { 1, 1 }, GameData.Dynamic.cells.GetRange(0, 2));
            // Two level-1 cars merge into a level-2 car in the target cell. The new top level
            // opens the unlock page.
            Do("drag Cell1/Car Cell0");
            Assert.Equal(new[] { 2, 0 }, GameData.Dynamic.cells.GetRange(0, 2));
            Assert.Contains("[UnlockCarNoHBPage]", Do("show"));
            Do("wait 1");
            Do("tap btnClose");
            Do("wait 1");

            // A car moved onto an empty cell swaps with the empty slot.
            Do("drag Cell0/Car Cell1");
            Assert.Equal(new[] { 0, 2 }, GameData.Dynamic.cells.GetRange(0, 2));
            // The new car goes into cell 0, the empty one. Dropping it on a car of a different
            // level swaps the two cars.
            Do("tap btnBuyCar");
            Do("drag Cell0/Car Cell1");
            Assert.Equal(new[] { 2, 1 }, GameData.Dynamic.cells.GetRange(0, 2));

            var gold = GameData.Dynamic.Gold;
            Do("drag Cell1/Car areaSell");
            // Selling a level-1 car returns 50 gold.
            Assert.Equal(gold + 50, GameData.Dynamic.Gold);
            Do("drag Cell0/Car areaSell");
            // The top-level car cannot be sold, so the cells are unchanged.
            Assert.Contains("txtTip: 最高等级的车辆不能出售", Do("show"));
            Assert.Equal(new[] { 2, 0 }, GameData.Dynamic.cells.GetRange(0, 2));
        }

        [Fact]
        public void ParkedCarsProduceGoldEachInterval()
        {
            Start();
            Assert.Contains("textGoldAddSpeed: 2/秒", Do("show"));
            // Eleven seconds of waiting are expected to add ten rounds of the 2-per-second rate.
            Do("wait 11");
            Assert.Equal(8888 + 2 * 10, (int)GameData.Dynamic.Gold);

            // A car of the table's top level still has a nonzero output rate.
            Restart(1, -1, 50, 50, 0); // a car of the table's top level earns too
            Assert.DoesNotContain("textGoldAddSpeed: 0/秒", Do("show"));
            Assert.True(GameData.Dynamic.GetGoldReward1Sce() > 0);
        }

        [Fact]
        public void GuideRunsFromLevelOneStartToLevelTwoStart()
        {
            Start();
            Do("wait 0.2");
            // A fresh start points the guide hand at the start button. Tapping it opens the guide
            // box.
            Assert.True(Hub.goImgHandBtnStart.activeSelf);
            Do("tap btnStartGame");
            Assert.Contains("[BoxGuide]", Do("show"));

            // Guide step 1 at level 2: buying moves it to step 2, and merging moves it to step 3.
            // Starting the game ends the guide at −1 and leaves no −1 in any cell.
            Restart(2, 1, 1, 1, 0);
            Assert.True(Hub.goImgHandBtnBuyCar.activeSelf);
            Do("tap btnBuyCar");
            Assert.Equal(2, GameData.Dynamic.keyNewPlayer);
            Assert.True(Hub.goImgHandBlendCar.activeSelf);
            Do("drag Cell1/Car Cell0");
            Assert.Equal(3, GameData.Dynamic.keyNewPlayer);
            Do("wait 1");
            Do("tap btnClose");
            Do("wait 1");
            Do("tap btnStartGame");
            Assert.Equal(-1, GameData.Dynamic.keyNewPlayer);
            Assert.DoesNotContain(-1, GameData.Dynamic.cells);
        }

        [Fact]
        public void SideBarSettingsAndEscapeQuitBox()
        {
            Restart(1, -1, 1, 1, 0);
            // With guide step −1 the show button carries a red dot. Hiding the side bar takes up
            // to 0.5 s.
            Assert.True(Hub.sideBar.goRedPointerShowBtn.activeSelf);
            Do("tap btnShow");
            Assert.Contains("<btnHide>", Do("show"));
            Do("tap btnHide");
            Do("wait 0.5");
            Assert.DoesNotContain("<btnHide>", Do("show"));

            Do("tap btnSetting");
            // Turning the voice off clears keyMusic, and it stays cleared after a restart.
            Do("tap btnVoice");
            Assert.False(GameData.Dynamic.keyMusic);
            Start();
            Assert.False(GameData.Dynamic.keyMusic);

            Do("key Escape");
            Do("wait 1");
            Assert.Contains("[BoxQuit]", Do("show"));
            // A second Escape closes the quit box and leaves the hub panel open.
            Do("key Escape");
            Do("wait 1");
            var hub = Do("show");
            Assert.DoesNotContain("[BoxQuit]", hub);
            Assert.Contains("[UIFP]", hub);
        }
    }
}
