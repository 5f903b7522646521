/*
 * Drives a Game with scripted console commands and checks weather cycling, the custom weather
 * inputs, screenshot mode, switchable furniture and the fading of tall furniture. Play, Place and
 * Toggle build groups of commands, and Run flattens them into one Game.Run call, so their order is
 * the order of play. After and States cut the returned text at the echoed "> command" prompts to
 * find what a given typing of a command printed. Tests that keep a Game call Run again, starting
 * with "wait 3", to check what survives a restart.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class WeatherScreenshotsSwitchablesTests
    {
        /// <summary>
        /// The paths that end in a slash (Panel, Window) are prefixes for child objects; the other
        /// constants are whole commands.
        /// </summary>
        private const string Weather = "ui click Systems/WeatherController/weatherButton", ShowPanel = "show Canvas/WeatherCustomization/weatherComponent",
            Panel = "Canvas/WeatherCustomization/weatherComponent/", Window = "Room/Pivot/Furniture/Window(Clone)/Window/", Switch = "ui click Canvas/SelectingMenu/switchButton",
            Lamp = "show Room/Pivot/Furniture/TorchereLamp(Clone)", Tree = "show Room/Pivot/Furniture/ChristmasTree(Clone)";

        /// <summary>
        /// Waits out the start, enters play from the main menu, then lets a second pass.
        /// </summary>
        private static readonly string[] Play = { "wait 3", "ui click Canvas/MainMenuUI/playButton", "wait 1" };

        /// <summary>
        /// Sun light, room light, volume and street view, in the order States reads them.
        /// </summary>
        private static readonly string[] Lights = { "show Room/sunLight", "show Room/roomLight", "show Room/Volume", "show Room/Pivot/WallNormal/View" };

        /// <summary>
        /// Picks the n-th item of a furniture view, places it at a world point and leaves the UI.
        /// Only items after the first get a suffix, so Place(15, 2, ...) clicks
        /// "View15/MenuItemFurniture#2/itemButton".
        /// </summary>
        private static string[] Place(int view, int n, string at) =>
            new[] { $"ui click Canvas/FurnitureHolder/View{view}/MenuItemFurniture{(n > 1 ? "#" + n : "")}/itemButton", "mouseat " + at, "click", "wait 1", "ui exit" };

        // A click on the piece selects it; the switch button switches it and drops the selection.
        private static string[] Toggle(string piece) => new[] { $"mouseon Room/Pivot/Furniture/{piece}(Clone)", "click", "wait 1", Switch, "ui exit", "wait 1" };

        /// <summary>
        /// Keeps the order of the groups; a second Run on the same Game continues that game.
        /// </summary>
        private static string Run(Game game, params string[][] commands) => game.Run(commands.SelectMany(c => c).ToArray());

        // What the n-th typing of the command printed.
        private static string After(string output, string command, int n = 1) => output.Split("> " + command)[n].Split("\n> ")[0];

        // Sun and room light (intensity, temperature), volume profile and street texture after each "show Room/sunLight".
        private static string[] States(string o) => o.Split("> show Room/sunLight").Skip(1).Select(s => string.Join(" ",
            Regex.Matches(s, @"intensity=(\S+) .*temperature=(\d+)|profile=(\w+)|_RoomTex=(\w+)")
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value + "/" + m.Groups[2].Value : m.Groups[3].Value + m.Groups[4].Value))).ToArray();

        [Fact]
        public void TheWeatherButtonCyclesTheWeathersAndLightsVolumeStreetViewAndWindowEffectsFollow()
        {
            // Each snapshot shows the lights first, then the window's rain, snow and god rays.
            var shown = Lights.Concat(new[] { $"show {Window}Rain", $"show {Window}Snow", $"show {Window}GodRays" }).ToArray();
            // Takes five snapshots: at start, after one, two and three weather clicks, and after a
            // fourth click made while the panel is shown. The expected states go sunny, rain,
            // snow, a sunny-profile state at 1.00/6500, then back to the first sunny state.
            var o = Run(new Game(), Play, Place(18, 1, "0 0.8 1.45"), shown, new[] { Weather }, shown, new[] { Weather }, shown,
                new[] { Weather, "wait 1" }, shown, new[] { ShowPanel, Weather, "wait 1" }, shown, new[] { ShowPanel });
            Assert.Equal(new[]
            {
                "1.20/5500 6.00/4000 SunnyProfile View0Sunny", "0.50/7500 8.40/3500 RainProfile View0Rain", "0.80/8500 7.20/3800 SnowProfile View0Snow",
                "1.00/6500 6.00/4000 SunnyProfile View0Sunny", "1.20/5500 6.00/4000 SunnyProfile View0Sunny"
            }, States(o));
            // Rain is active only in the second snapshot and snow only in the third; for n = 2,
            // After returns what the second show of that object printed.
            Assert.Equal(new[] { false, true, false, false, false }, Enumerable.Range(1, 5).Select(n => After(o, $"show {Window}Rain", n).Contains("active=True")));
            Assert.Equal(new[] { false, false, true, false, false }, Enumerable.Range(1, 5).Select(n => After(o, $"show {Window}Snow", n).Contains("active=True")));
            Assert.Contains("startColor=RGBA(0.600, 0.650, 0.750, 1.000)", After(o, $"show {Window}GodRays", 2));
            // The panel is active after three clicks and hidden after the fourth, so only the
            // fourth weather shows it.
            Assert.Contains("active=True/True", After(o, ShowPanel));
            Assert.Contains("active=False", After(o, ShowPanel, 2));
        }

        [Fact]
        public void CustomInputsClampAndKeepTheirValueOnBadTextTogglesExcludeEachOtherAndAllIsRestoredAfterARestart()
        {
            // One Game serves both runs, so the second Run can check what was kept.
            var game = new Game();
            string Type(string text) => $"type {Panel}inputSunIntensity/inputField {text}";
            // Three clicks bring up the panel. The sun intensity is then typed as 2.5, as -1, as 3
            // then 99, and as 3 then abc, with the sun light shown after each.
            var o = Run(game, Play, new[] { Weather, Weather, Weather, "wait 1", Type("2.5"), "show Room/sunLight", Type("-1"), "show Room/sunLight",
                Type("3"), Type("99"), "show Room/sunLight", Type("3"), Type("abc"), "show Room/sunLight", $"toggle {Panel}rain on", $"toggle {Panel}snow on", $"show {Panel}rain",
                $"slider {Panel}sunTemperatureSlider 9000", $"ui click {Panel}postProcessingButton", $"ui click {Panel}buttonSunLightColor",
                "slider Canvas/ColorSelectionManager/ColorPicker/greenSlider 0.2", "wait 1" }, Lights);
            // The five values come from the four shows plus the final Lights group: -1 is clamped
            // to 0, 99 to 5, and "abc" keeps the last good value 3.
            Assert.Equal(new[] { "2.50", "0.00", "5.00", "3.00", "3.00" }, Regex.Matches(o, @"sunLight: .*\n  Light intensity=(\S+)").Select(m => m.Groups[1].Value));
            Assert.Contains("color=RGBA(1.000, 0.200, 0.880, 1.000) temperature=9000", o);
            Assert.DoesNotContain("error:", o);
            // Switching snow on turned rain off.
            Assert.Contains("isOn=False", After(o, $"show {Panel}rain"));
            Assert.Equal("3.00/9000 6.00/4000 RainProfile View0Rain", States(o).Last());
            // The restart must bring back the shown panel, the snow toggle, the typed "3.00", the
            // sun colour and the temperature 9000.
            var restarted = Run(game, new[] { "wait 3", ShowPanel, $"show {Panel}snow", $"show {Panel}inputSunIntensity/inputField" }, Lights);
            Assert.Contains("active=True/True", After(restarted, ShowPanel));
            Assert.Contains("isOn=True", restarted);
            Assert.Contains("text=\"3.00\"", restarted);
            Assert.Contains("color=RGBA(1.000, 0.200, 0.880, 1.000) temperature=9000", restarted);
            Assert.Equal("3.00/9000 6.00/4000 RainProfile View0Rain", States(restarted).Single());
        }

        [Fact]
        public void TheScreenshotModeWritesAPngToTheDesktopWithSoundAndMessageAndEscapeLeavesIt()
        {
            var game = new Game();
            // Enters screenshot mode from play and takes a shot. The label is shown at 1.5 s and
            // again 2 s later, then Escape leaves the mode.
            var o = Run(game, Play, new[] { "ui click Canvas/ScreenshotManager/screenshotStateButton", "state", "show Canvas/ScreenshotPanel",
                "ui click Canvas/ScreenshotPanel/takeScreenshot", "wait 1.5", "show Canvas/ScreenshotLabel", "wait 2", "show Canvas/ScreenshotLabel",
                "key Escape", "wait 1", "state", "show Canvas/ScreenshotPanel", "show Canvas/MainMenuUI/menuPanel" });
            Assert.Matches(@"state Screenshotting\n(.*\n)*state Placing", o);
            Assert.Contains("Sound: ScreenshotClip", After(o, "ui click Canvas/ScreenshotPanel/takeScreenshot"));
            // The "saved" label's alpha is non-zero at the first show and 0.000 at the second, so
            // it has faded in between.
            Assert.Equal(new[] { true, false }, Regex.Matches(o, @"saved"" color=RGBA\(1.000, 1.000, 1.000, (\S+)\)").Select(m => m.Groups[1].Value != "0.000"));
            Assert.Contains("active=True/True", After(o, "show Canvas/ScreenshotPanel"));
            Assert.Contains("active=False", After(o, "show Canvas/ScreenshotPanel", 2));
            // Exactly one file matching MDS_*.png must be in Desktop under the game's data folder.
            var png = File.ReadAllBytes(Assert.Single(Directory.GetFiles(Path.Combine(game.DataFolder, "Desktop"), "MDS_*.png")));
            // In the PNG format, bytes 16-19 and 20-23 hold the IHDR width and height as
            // big-endian integers, so the shot must be 1920 by 1080.
            Assert.Equal(new[] { 1920, 1080 }, new[] { 16, 20 }.Select(i => png[i] << 24 | png[i + 1] << 16 | png[i + 2] << 8 | png[i + 3]));
        }

        [Fact]
        public void ALampSwitchedOnAndAChristmasTreeSwitchedOffStaySoAfterARestart()
        {
            var game = new Game();
            // The lamp light is shown after switching the lamp on, after clicking the lamp to
            // select it, and after Escape; the tree is switched off at the end.
            var o = Run(game, Play, Place(15, 2, "0 0 0"), Place(11, 1, "-1 0 0.8"), new[] { Tree }, Toggle("TorchereLamp"),
                new[] { Lamp + "/Light", "mouseon Room/Pivot/Furniture/TorchereLamp(Clone)", "click", "wait 1", Lamp + "/Light", "key Escape", "wait 1", Lamp + "/Light" },
                Toggle("ChristmasTree"), new[] { Tree });
            Assert.Contains("LightsRed (Instance)", After(o, Tree));
            // The light is fully active after switching, not while the lamp is selected, and again
            // once Escape drops the selection.
            Assert.Equal(new[] { true, false, true }, Enumerable.Range(1, 3).Select(n => After(o, Lamp + "/Light", n).Contains("active=True/True")));
            Assert.DoesNotContain("LightsRed", After(o, Tree, 2));
            // After a restart the lamp light is still on, and the tree's first material is a white
            // Needles instance.
            var restarted = game.Run("wait 3", Lamp + "/Light", Tree);
            Assert.Contains("TorchereLamp(Clone)/Light: active=True/True", restarted);
            Assert.Contains("materials=[Needles (Instance) RGBA(1.000, 1.000, 1.000, 1.000), Needles", restarted);
        }

        [Fact]
        public void ShowerCandleAndCarRunTheirEffectsWhenSwitchedOn()
        {
            // off, on and off again within the engine's start delay
            var quick = new[] { "mouseon Room/Pivot/Furniture/Car(Clone)", "click", "frames 1", Switch, "ui exit" };
            // Switches on the shower, then the candle, then the car. The candle light is shown
            // twice, half a second apart, and the car is toggled quickly three times.
            var o = Run(new Game(), Play, Place(22, 1, "-0.6 0 1"), Place(10, 1, "-0.8 0 -1.1"), Place(16, 1, "1.6 0 0.2"),
                Toggle("Shower"), Toggle("Candle"), new[] { "show Room/Pivot/Furniture/Candle(Clone)/Light", "wait 0.5", "show Room/Pivot/Furniture/Candle(Clone)/Light" },
                Toggle("Car"), new[] { "wait 1", "show Room/Pivot/Furniture/Shower(Clone)/Water", "show Room/Pivot/Furniture/Candle(Clone)", "show Room/Pivot/Furniture/Car(Clone)/Engine" },
                quick, quick, quick, new[] { "wait 2", "show Room/Pivot/Furniture/Car(Clone)/Engine" });
            Assert.Contains("Sound: ShowerClip", After(o, Switch));
            Assert.Contains("AudioSource clip=ShowerClip volume=0.60 playing=True", o);
            // Takes the candle light's intensity from each of its two shows; two distinct values
            // mean it changed over that half second.
            var flicker = Regex.Matches(o, @"Candle\(Clone\)/Light: active=True.*\n  Light intensity=(\S+) color=RGBA\(3").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(2, flicker.Distinct().Count());
            Assert.Contains("Candle1 (Instance) RGBA(1.000, 1.000, 1.000, 1.000) emission", o);
            // The third switch click starts the car, and the exhaust effect is logged before the
            // start sound.
            Assert.Contains("[log] VFX: Exhaust play\n[log] Sound: CarEngineStartClip", After(o, Switch, 3));
            Assert.Contains("AudioSource clip=CarEngineWorkClip volume=0.40", o);
            // After the quick off, on and off and two seconds, the engine volume is 0.00.
            Assert.Contains("volume=0.00", After(o, "show Room/Pivot/Furniture/Car(Clone)/Engine", 2));
        }

        [Fact]
        public void TallFurnitureByTheWallsInFrontFadesOnRotationUnlessTheSettingIsOff()
        {
            // The lamp is placed at z 1.2 and the view turned with Q. The hide setting is then
            // turned off, and the view is turned with E and Q again.
            var o = Run(new Game(), Play, Place(15, 2, "0 0 1.2"), new[] { "key Q", "wait 1", Lamp, "toggle Canvas/GeneralSettings/hideTallObjectsToggle off",
                Lamp, "key E", "wait 1", "key Q", "wait 1", Lamp });
            // Only the first show, made while the setting was on, uses the transparent material.
            Assert.Equal(new[] { true, false, false }, Enumerable.Range(1, 3).Select(n => After(o, Lamp, n).Contains("materials=[transparentMaterial")));
        }
    }
}
