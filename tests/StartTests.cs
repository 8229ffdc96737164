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
            Assert.Contains("textGold: 9.9k", Do("show"));
            Assert.Equal(1, GameData.Dynamic.cells[0]);
        }
    }
}
