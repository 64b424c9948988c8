using Xunit;

namespace Game.Tests
{
    public class SmokeTests : GameTest
    {
        [Fact]
        public void LevelOneIsWonFromTheReadmeSession()
        {
            StartRun();
            Run("wait 13");
            Assert.Contains("SuccessPanel", Run("show"));
        }
    }
}
