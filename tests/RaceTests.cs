/*
 * Drives whole races through the text command interface. Each test starts a fresh game with Start,
 * sends tap, wait, hold and release commands through Do, and checks the page text returned by show
 * together with GameData.Dynamic state. The first test plays level 1 and level 2 and checks the
 * win payouts. The others set the level before starting, to exercise the wheel prints and coin
 * flight, a fall with revival, and the lose page. The wait lengths place each press and release at
 * the asserted progress, so a change to race timing breaks these tests.
 */
using System.Numerics;
using Vector3 = UnityEngine.Vector3;
using Xunit;

namespace Tests
{
    public class RaceTests : Scene
    {
        [Fact]
        public void GuidedLevelOneThenTimedLevelTwoWinAndPay()
        {
            Start();
            Do("tap btnStartGame");
            Do("tap btnClose");
            Do("wait 0.5");
            // Half a second after the box closes, the countdown still reads 3.
            Assert.Contains("Img3: 3", Do("show"));
            // The guide stops time at 30% until the press and at 59% until the release.
            Do("wait 6");
            Assert.Contains("txtProgreee: 30%", Do("show"));
            // Gold is sampled before the press so the check after four held seconds can show it
            // rose meanwhile.
            BigInteger gold = GameData.Dynamic.Gold;
            Do("hold");
            Do("wait 4");
            Assert.Contains("txtProgreee: 59%", Do("show"));
            Assert.True(GameData.Dynamic.Gold > gold);
            Do("release");
            Do("wait 7");
            var box = Do("show");
            Assert.Contains("[BoxWinGetGold]", box);
            Assert.Contains("txtGold: 120", box);
            gold = GameData.Dynamic.Gold;
            Do("tap btnDouble");
            // btnDouble pays 2 × 120 = 240, measured against the balance read just before the tap.
            Assert.Equal(gold + 240, GameData.Dynamic.Gold);
            // Collecting the reward moves the hub on to level 2.
            Assert.Contains("textLevel: 第2关", Do("show"));

            // Level 2 has no guide: press at about 42% and release at about 56%.
            Do("tap btnStartGame");
            // The 4.6 s and 1.4 s waits put the press and the release at the percentages named
            // above.
            Do("wait 4.6");
            Do("hold");
            Do("wait 1.4");
            Do("release");
            Do("wait 7");
            gold = GameData.Dynamic.Gold;
            Do("tap btnSingle");
            // btnSingle pays the shown 120 once, half of what btnDouble paid, and the level then
            // moves to 3.
            Assert.Equal(gold + 120, GameData.Dynamic.Gold);
            Assert.Equal(3, GameData.Dynamic.Level);
        }

        [Fact]
        public void DriftEffectsWithAnEmptyWheelSlotAndAShortCoinFlight()
        {
            Start();
            GameData.Dynamic.Level = 2;
            Do("tap btnStartGame");
            Do("wait 4");
            GameManager game = GameManager.Instance;
            // The prints are hidden first so ShowWheelPrint rebuilds them with one rear wheel
            // nulled, and the rebuilt list ends with exactly one print.
            game.HideWheelPrint();
            game.car.tfWheelsR[1] = null;
            game.ShowWheelPrint();
            Assert.Single(game.gosWheelPrints);

            // coins whose second leg is shorter than the first land one by one before the last has set off
            var fly = SpawnPoolManager.Instance.GetEffGoldFly().GetComponent<EffGoldFly>();
            fly.secMove2OrderMax = fly.secMove1OrderMax / 2;
            fly.Show(Vector3.zero, Vector3.one, "5");
            Do("wait 0.5");
            // After 0.5 s the effect is still active, and by 2 s it has turned itself off.
            Assert.True(fly.gameObject.activeSelf);
            Do("wait 1.5");
            Assert.False(fly.gameObject.activeSelf);
        }

        [Fact]
        public void FallOnLevelTwoRevivesAtTheStartWithCountdown()
        {
            Start();
            GameData.Dynamic.Level = 2;
            Do("tap btnStartGame");
            // 8.5 s into level 2 the car has fallen and been reset: the countdown is back at 3 and
            // progress at 0%.
            Do("wait 8.5");
            var page = Do("show");
            Assert.Contains("Img3: 3", page);
            Assert.Contains("txtProgreee: 0%", page);
            Do("wait 4");
            // Four seconds later progress has a nonzero leading digit and the level is unchanged.
            Assert.Matches("txtProgreee: [1-9]", Do("show"));
            Assert.Equal(2, GameData.Dynamic.Level);
        }

        [Fact]
        public void LosePageFromLevelSixRevivesOnceThenGoesBack()
        {
            Start();
            GameData.Dynamic.Level = 6;
            Do("tap btnStartGame");
            Do("wait 9");
            Assert.Contains("textCountdown: 3", Do("show"));
            Do("tap btnRevive");
            Do("wait 3.5");
            // After the single revive, the lose page is gone while the race goes on.
            Assert.DoesNotContain("[LosePage]", Do("show"));
            Do("wait 9");
            var lose = Do("show");
            // The second loss offers only btnBack: neither the revive button nor its countdown is
            // rendered.
            Assert.Contains("<btnBack>", lose);
            Assert.DoesNotContain("<btnRevive>", lose);
            Assert.DoesNotContain("textCountdown", lose);
            Do("tap btnBack");
            var hub = Do("show");
            Assert.DoesNotContain("[GamePage]", hub);
            Assert.Contains("<btnStartGame>", hub);
            // Going back leaves the game page and keeps level 6.
            Assert.Equal(6, GameData.Dynamic.Level);
        }
    }
}
