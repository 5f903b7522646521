/*
 * Checks the main menu, the save slots, autosave and legacy save loading by running the player and
 * matching its printed state with regular expressions. Values and Suns pull single numbers out of
 * show output, and ToSlot is the command sequence for switching room slots. Several tests run the
 * same Game more than once to prove that slot contents, names and settings survive a restart.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class MenuAndSavesTests
    {
        private const string Menu = "Canvas/MainMenuUI/", Slot = "Canvas/RoomsSelectionManager/Slot", Sun = "show Room/sunLight";
        /// <summary>
        /// Sun intensities printed for the three weather states; the weather button steps from
        /// Sunny to Rain to Snow.
        /// </summary>
        private const string Sunny = "intensity=1.20", Rain = "intensity=0.50", Snow = "intensity=0.80";

        /// <summary>
        /// Captures the value after "field=" on the line that starts with path, skipping an opening
        /// parenthesis; "pos=(-500.00, 0.00)" yields "-500.00".
        /// </summary>
        private static string[] Values(string output, string path, string field) =>
            Regex.Matches(output, Regex.Escape(path) + @": [^\n]*?" + field + @"=\(?([^ ,)\n]+)").Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// The intensity sits on the line after the sunLight header, so the pattern spans one
        /// newline.
        /// </summary>
        private static string[] Suns(string output) =>
            Regex.Matches(output, @"Room/sunLight: .*\n.*(intensity=[\d.]+)").Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// Opens room selection, clicks the slot, and waits three seconds for the room to load.
        /// </summary>
        private static string[] ToSlot(int i) =>
            new[] { "ui click " + Menu + "openRoomSelectionButton", "wait 1", $"ui click {Slot}{i}/button", "wait 3" };

        [Fact]
        public void MenuPlaysOpensOnePanelAtATimeReopensThroughTheThumbnailAndExits()
        {
            var game = new Game();
            var output = game.Run("wait 3", "show " + Menu + "dlcPanel", "ui click " + Menu + "playButton", "wait 1", "state",
                "show " + Menu + "menuPanel", "ui click " + Menu + "openMenuButton", "wait 1", "state", "show " + Menu + "menuPanel",
                "ui click " + Menu + "openSettingsButton", "wait 1", "show " + Menu + "settingsPanel", "ui click " + Menu + "openCreditsButton",
                "wait 1", "show " + Menu + "settingsPanel", "show " + Menu + "creditsPanel", "ui click " + Menu + "closeCreditsButton",
                "wait 1", "show " + Menu + "creditsPanel", "ui click " + Menu + "exitButton", "state");
            Assert.Contains("dlcPanel: active=True/True", output);
            Assert.DoesNotContain("All DLC bought", output);
            Assert.Matches(@"state Placing\n(.*\n)*state MainMenu", output);
            // The menu panel sits off screen at -500 before it opens and at 0 afterwards.
            Assert.Equal(new[] { "-500.00", "0.00" }, Values(output, Menu + "menuPanel", "pos"));
            // Opening credits must shrink settings to scale 0, so only one panel is open at a
            // time.
            Assert.Equal(new[] { "1.00", "0.00" }, Values(output, Menu + "settingsPanel", "scale"));
            Assert.Equal(new[] { "1.00", "0.00" }, Values(output, Menu + "creditsPanel", "scale"));
            Assert.EndsWith("quit", output.Trim());
            // Nothing after exit is processed, so no echoed state command may follow it.
            Assert.DoesNotContain("> state", output.Substring(output.IndexOf("exitButton", StringComparison.Ordinal)));
            var thumbnail = File.ReadAllBytes(Path.Combine(game.DataFolder, "persistent", "saves", "0.png"));
            // A PNG stores its width big-endian in bytes 16–19, in the IHDR chunk; the slot
            // thumbnail must be 1920 wide.
            Assert.Equal(1920, thumbnail[16] << 24 | thumbnail[17] << 16 | thumbnail[18] << 8 | thumbnail[19]);
        }

        [Fact]
        public void EscapeOpensTheMenuOnlyWhenItIsClosedAndNotScreenshotting()
        {
            var output = new Game().Run("wait 3", "key Escape", "wait 1", $"show {Slot}1/saveImage", "ui click " + Menu + "playButton",
                "wait 1", "ui click Canvas/ScreenshotManager/screenshotStateButton", "key Escape", "wait 1", "state", "key Escape", "wait 1",
                "state", $"show {Slot}1/saveImage");
            Assert.Equal(new[] { "saveImage", "" }, Regex.Matches(output, @"sprite=(\w*)").Select(m => m.Groups[1].Value));
            // The first Escape while screenshotting leaves the state at Placing, and only the next
            // one reaches MainMenu.
            Assert.Matches(@"state Placing\n(.*\n)*state MainMenu", output);
        }

        [Fact]
        public void SlotsKeepTheirRoomsNamesAndSettingsThroughSlotChangesAndRestarts()
        {
            var game = new Game();
            // Range(2, 4) drags across points 7_2 to 7_5, four points and so three inner wall
            // segments, inside the blueprint view that Tab toggles.
            var first = game.Run(new[] { "wait 3", "ui click " + Menu + "playButton", "wait 1", "key Tab",
                    "ui drag " + string.Join(" ", Enumerable.Range(2, 4).Select(j => "Canvas/BlueprintUI/LineDrawer/Grid/Point_7_" + j)),
                    "key Tab", "ui click Systems/WeatherController/weatherButton", "ui click Canvas/GeneralSettings/nextAutoSaveOption",
                    $"type {Slot}1/saveName Attic", "key Escape", "wait 1" }
                .Concat(ToSlot(2)).Concat(new[] { Sun, "room" }).Concat(ToSlot(1))
                .Concat(new[] { Sun, "room", "ui click Systems/WeatherController/weatherButton" }).ToArray());
            Assert.Equal(new[] { Sunny, Rain }, Suns(first));
            // Slot 2 starts with no inner walls, and slot 1 still has the three drawn ones on
            // return.
            Assert.Equal(new[] { "0", "3" }, Regex.Matches(first, @"room walls=\d+ outer=14 inner=(\d)").Select(m => m.Groups[1].Value));
            var second = game.Run("wait 3", "room", Sun, $"show {Slot}1/saveName", $"show {Slot}1/date", "show Canvas/GeneralSettings/autosaveText",
                $"type {Slot}1/saveName");
            // 17 walls are the 14 outer walls plus the 3 inner ones, reloaded after the restart.
            Assert.Contains("room walls=17 outer=14 inner=3", second);
            Assert.Equal(new[] { Snow }, Suns(second));
            Assert.Contains("text=\"Attic\"", second);
            // The slot date uses the invariant short date of the day the test runs.
            Assert.Contains($"text=\"{DateTime.Now.ToString("d", CultureInfo.InvariantCulture)}\"", second);
            Assert.Contains("text=\"10 min\"", second);
            // The empty type command clears the slot name, and a third run must show it still
            // empty.
            Assert.Contains("TMP_InputField text=\"\"", game.Run("wait 3", $"show {Slot}1/saveName"));
        }

        [Fact]
        public void RestartLoadsTheLastChosenSlot()
        {
            var game = new Game();
            game.Run(new[] { "wait 3", "ui click Systems/WeatherController/weatherButton" }.Concat(ToSlot(2)).ToArray());
            // The restart opens slot 2 (Sunny), not slot 1, whose changed weather (Rain) only
            // shows after switching back.
            Assert.Equal(new[] { Sunny, Rain }, Suns(game.Run(new[] { "wait 3", Sun }.Concat(ToSlot(1)).Append(Sun).ToArray())));
        }

        [Fact]
        public void AutosaveWarnsThirtySecondsAheadThenSaves()
        {
            var text = "show Canvas/AutoSaveUI/";
            var output = new Game().Run("wait 3", "ui click " + Menu + "playButton", "ui click Canvas/GeneralSettings/previousAutoSaveOption",
                "wait 29", text + "beforeAutoSaveText", "wait 1.5", text + "beforeAutoSaveText", text + "autoSaveText", "wait 30",
                text + "autoSaveText");
            Assert.Contains("text=\"Game will be saved in 30 seconds\"", output);
            Assert.Equal(new[] { "0.000", "1.000", "0.000", "1.000" },
                Regex.Matches(output, @"TextMeshProUGUI text=""Game.*?, ([\d.]+)\)").Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void LegacyPaintLoadsAndIsSavedBeforeTheSlotChangeResetsIt()
        {
            var game = new Game();
            // The first run only creates slot 1's save files so they can be rewritten in the old
            // format.
            game.Run("wait 3");
            var slot = Path.Combine(game.DataFolder, "persistent", "saves", "slot1");
            var walls = JsonNode.Parse(File.ReadAllText(Path.Combine(slot, "WallsSave.json")))!["wallPositions"]!;
            var count = walls.AsArray().Count;
            // The materialIDs and colors arrays are sized to wallPositions, so each wall gets
            // material 5 and red.
            File.WriteAllText(Path.Combine(slot, "WallsSave.json"), new JsonObject
            {
                ["wallPositions"] = walls.DeepClone(),
                ["materialIDs"] = new JsonArray(Enumerable.Range(0, count).Select(_ => (JsonNode)"5").ToArray()),
                ["colors"] = new JsonArray(Enumerable.Range(0, count).Select(_ => (JsonNode)new JsonObject { ["r"] = 1, ["g"] = 0, ["b"] = 0, ["a"] = 1 }).ToArray()),
            }.ToJsonString());
            File.WriteAllText(Path.Combine(slot, "FloorSave.json"), "{\"floorMaterialID\":\"3\",\"color\":{\"r\":0,\"g\":0,\"b\":1,\"a\":1}}");
            var output = game.Run(new[] { "wait 3", "show Room/Pivot/FloorTile", "show Room/Pivot/WallNormal" }.Concat(ToSlot(2))
                .Append("show Room/Pivot/WallNormal").Concat(ToSlot(1)).Append("show Room/Pivot/WallNormal").ToArray());
            Assert.Contains("Floor3 (Instance) RGBA(0.000, 0.000, 1.000", output);
            // The header line, then two lines down, the materials line; slot 2 lacks Wall5, and
            // slot 1 still has it after the round trip, so the legacy paint was saved before the
            // switch.
            Assert.Equal(new[] { true, false, true }, Regex.Matches(output, @"WallNormal: .*\n.*\n.*materials=\[.*").Select(m => m.Value.Contains("Wall5")));
        }
    }
}
