/*
 * Boots one game and checks, through the text its console commands print, the loading screen, the
 * default room and the main menu.
 */
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void StartLoadsMainSceneBuildsTheDefaultRoomAndOpensTheMenu()
        {
            const string bar = "show LoadingCanvas/SceneLoad/progressBar", canvas = "show LoadingCanvas";
            // The progress bar is shown at start, after one frame and after three more, which
            // should give fill 0.00, 0.30 and 1.00. The loading canvas is shown before and after a
            // three-second wait, so its Canvas goes from enabled to disabled.
            var output = new Game().Run(bar, "frames 1", bar, "frames 3", bar, canvas, "wait 3", canvas, "room", "state",
                "show Canvas/MainMenuUI/menuPanel");
            Assert.Contains("fill=0.00", output);
            Assert.Contains("fill=0.30", output);
            Assert.Contains("fill=1.00", output);
            Assert.Contains("LoadingCanvas: active=True/True", output);
            Assert.Matches(@"  Canvas\n(.|\n)*  Canvas \(disabled\)", output);
            Assert.Contains("room walls=14 outer=14 inner=0 floor=12 ceiling=12 columns=4", output);
            Assert.Contains("state MainMenu", output);
            Assert.Contains("menuPanel: active=True/True layer=0 pos=(0.00,", output);
            Assert.DoesNotContain("Exception", output);
        }
    }
}
