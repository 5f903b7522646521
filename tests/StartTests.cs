using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartLoadsMainSceneBuildsTheDefaultRoomAndOpensTheMenu()
        {
            var output = new Game().Run("wait 3", "state");
            Assert.Contains("state MainMenu", output);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
