/*
 * Exercises wall, column, floor and ground-plane painting through the colour picker and the
 * wallpaper and floor catalogues, and checks the undo steps each action leaves behind. Each test
 * starts a fresh Game in Placing state, and Paint reduces every printed surface to its material
 * name and colour so that whole sequences can be compared at once.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class PaintingTests
    {
        private const string Picker = "Canvas/ColorSelectionManager/ColorPicker/", Wall = "Room/Pivot/WallNormal#", Tile = "Room/Pivot/FloorTile#";
        private static readonly string[] Undo = { "hold ctrl", "key Z", "release ctrl" };

        private static string Run(params object[] commands) =>
            new Game().Run(new[] { "wait 2", "ui click Canvas/MainMenuUI/playButton", "wait 1" }
                .Concat(commands.SelectMany(c => c as string[] ?? new[] { (string)c })).ToArray());

        private static string Type(string hex) => $"type {Picker}hexInput {hex}";
        /// <summary>
        /// The embedded newline becomes a separate command once Game.Run joins everything with
        /// newlines.
        /// </summary>
        private static string Click(string path) => $"mouseon {path}\nclick";
        private static string ShiftClick(string path) => $"mouseon {path}\nhold shift\nclick\nrelease shift";
        private static string Paper(int id) => $"ui click Canvas/WallpapersHolder/wallView/MenuItemWall#{id}/itemButton";
        private static string Floor(int id) => $"ui click Canvas/FloorsHolder/floorView/MenuItemFloor#{id}/itemButton";

        // The painted material (the last one: the first is the frame) of each `show` of a room surface, in order.
        private static string[] Paint(string output) =>
            output.Split('\n').Where(l => l.StartsWith("  MeshRenderer materials=[")).Select(l => l[(l.IndexOf('[') + 1)..].TrimEnd().TrimEnd(']').Split("), ").Last()
                .Replace(" (Instance)", "").Replace("RGBA", "")).ToArray();

        private static string[] Show(params string[] paths) => paths.Select(p => "show " + p).ToArray();

        /// <summary>
        /// The leading space lets a colour be appended directly to a material name.
        /// </summary>
        private const string White = " (1.000, 1.000, 1.000, 1.000)", Red = " (1.000, 0.000, 0.000, 1.000)", Green = " (0.000, 1.000, 0.000, 1.000)";

        [Fact]
        public void ClickingAWallOpensThePickerOnItsColourWhichAppliesLiveAndUndoes()
        {
            // The 1.5 s wait lets the live change settle into an undo step before Undo runs.
            var o = Run(Click(Wall + 2), "show " + Picker + "hexInput", Type("FF0000"), Show(Wall + 2, Wall + 3), "wait 1.5", Undo, Show(Wall + 2));
            Assert.Contains("text=\"FFFFFF\"", o);
            // Wall 2 turns red while wall 3 stays white, and one undo restores wall 2.
            Assert.Equal(new[] { "Wall1" + Red, "Wall1" + White, "Wall1" + White }, Paint(o));
            Assert.DoesNotContain("Exception", o);
        }

        [Fact]
        public void ShiftColoursEveryWallAndColumnAndOneUndoTakesAllBack()
        {
            var walls = Show(Wall + 1, Wall + 8, "Room/Pivot/Column#4");
            var o = Run(ShiftClick(Wall + 3), Type("00FF00"), "wait 1.5", walls, Undo, walls);
            Assert.Equal(Enumerable.Repeat("Wall1" + Green, 3).Concat(Enumerable.Repeat("Wall1" + White, 3)), Paint(o));
        }

        [Fact]
        public void FloorTileAndGroundPlaneColoursUndoEachOnTheirOwn()
        {
            // Dropping red from white gives cyan on tile 5; 336699 gives the plane 0x33/255 = 0.2,
            // 0.4 and 0.6.
            var o = Run(Click(Tile + 5), $"slider {Picker}redSlider 0", "wait 1.5", "ui click Canvas/planeColorButton", Type("336699"), "wait 1.5",
                Show(Tile + 5, Tile + 6, "Room/Plane"), Undo, Show("Room/Plane", Tile + 5), Undo, Show(Tile + 5));
            // The first undo restores the plane's earlier (0.45, 0.6, 0.4) and leaves tile 5 cyan;
            // the second undo whitens tile 5.
            Assert.Equal(new[] { "Floor1 (0.000, 1.000, 1.000, 1.000)", "Floor1" + White, "Plane0 (0.200, 0.400, 0.600, 1.000)",
                "Plane0 (0.450, 0.600, 0.400, 1.000)", "Floor1 (0.000, 1.000, 1.000, 1.000)", "Floor1" + White }, Paint(o));
        }

        [Fact]
        public void ChangesSettleIntoOneCommandAndOpeningAnotherSurfaceAddsNone()
        {
            // Two hex edits 0.5 s apart settle as one command, so one undo returns the plane to
            // its start colour, not to FF0000. Opening tile 5 adds nothing, so the last undo
            // clears tile 4.
            var o = Run("ui click Canvas/planeColorButton", Type("FF0000"), "wait 0.5", Type("00FF00"), "wait 1.5", Undo, Show("Room/Plane"),
                Click(Tile + 4), Type("FF0000"), "wait 1.5", Click(Tile + 5), "wait 1.5", Undo, Show(Tile + 4, Tile + 5));
            Assert.Equal(new[] { "Plane0 (0.450, 0.600, 0.400, 1.000)", "Floor1" + White, "Floor1" + White }, Paint(o));
        }

        [Fact]
        public void RecentColoursKeepTheLastEightAndReapplyOnClick()
        {
            var colours = new[] { "FF0000", "00FF00", "0000FF", "FFFF00", "00FFFF", "FF00FF", "800000", "008000", "000080" };
            // Nine colours go through the picker, so one must drop out of the eight recent
            // buttons.
            var o = Run(colours.SelectMany(c => new[] { "ui click Canvas/planeColorButton", Type(c), $"ui click {Picker}closeButton", "wait 0.5" }).ToArray(),
                $"tree {Picker}RecentButtonsUI 1", Click(Tile + 5), $"show {Picker}RecentButtonsUI/RecentColorButton#3/button",
                $"ui click {Picker}RecentButtonsUI/RecentColorButton#3/button", Show(Tile + 5), "wait 1.5", Undo, Show(Tile + 5));
            Assert.Equal(8, Regex.Matches(o, "\n  RecentColorButton").Count);
            // Button #3 holds 008000, and 0x80/255 ≈ 0.502 green.
            Assert.Contains("Image color=RGBA(0.000, 0.502, 0.000, 1.000)", o);
            Assert.Equal(new[] { "Floor1 (0.000, 0.502, 0.000, 1.000)", "Floor1" + White }, Paint(o));
        }

        [Fact]
        public void PaintingOneWallAllWallsAndTwoFloorTilesIsKeptThroughTheBlueprintAndUndoes()
        {
            // Hovering with wallpaper 5 previews it on wall 1 without a click, and clicking wall 2
            // moves it there.
            var o = Run(Paper(5), $"mouseon {Wall}1", Show(Wall + 1), Click(Wall + 2), Show(Wall + 1, Wall + 2), Paper(7), ShiftClick(Wall + 3),
                Floor(3), Click(Tile + 5), Floor(9), Click(Tile + 6), "key Tab", "wait 1", "state", "key Tab", "wait 1", "state",
                Show(Wall + 2, Wall + 9, "Room/Pivot/Column#1", Tile + 5, Tile + 6, Tile + 4), Undo, Show(Tile + 6), Undo, Undo, Show(Wall + 2, Tile + 5),
                "key Escape", "wait 1", "state", "ui click Canvas/MainMenuUI/playButton", "wait 1", Show(Wall + 2));
            // Leaving the menu brings back no painting that was saved before an undo.
            Assert.Equal(new[] { "Wall5", "Wall1", "Wall5", "Wall7", "Wall7", "Wall7", "Floor3", "Floor9", "Floor1", "Floor1", "Wall5", "Floor1", "Wall5" },
                Paint(o).Select(p => p.Split(' ')[0]));
            Assert.Contains("state MainMenu", o);
            Assert.Equal(4, Regex.Matches(o, "Sound: PaintingWallsClip").Count);
            Assert.Contains("state BluePrint", o);
            // Tab must toggle from BluePrint back to Placing.
            Assert.Matches("state BluePrint[^>]*> key Tab[^>]*> wait 1[^>]*> state\nstate Placing", o);
        }

        [Fact]
        public void EscapeStopsPaintingKeepsTheMenuClosedAndTakesThePreviewOff()
        {
            var o = Run(Floor(3), $"mouseon {Tile}5", Show(Tile + 5), "key Escape", "state", Show(Tile + 5), Click(Tile + 5), Show(Tile + 5),
                $"show {Picker}hexInput");
            // Escape drops the Floor3 preview, and the next click opens the picker instead of
            // painting.
            Assert.Equal(new[] { "Floor3", "Floor1", "Floor1" }, Paint(o).Select(p => p.Split(' ')[0]));
            Assert.Contains("state Placing", o);
            Assert.DoesNotContain("PaintingWallsClip", o);
            Assert.Contains("hexInput: active=True/True", o);
        }

        [Fact]
        public void DeleteAllResetsWallsAndFloorToMaterialOne()
        {
            var o = Run(Paper(7), ShiftClick(Wall + 2), Floor(3), ShiftClick(Tile + 5), "key Tab", "wait 1", Show(Wall + 2, Tile + 5),
                "ui click Canvas/BlueprintUI/deleteAllButton", "ui click Canvas/BlueprintUI/confirmationPanel/yesButton", "wait 1", Show(Wall + 2, Tile + 5));
            Assert.Equal(new[] { "Wall7", "Floor3", "Wall1", "Floor1" }, Paint(o).Select(p => p.Split(' ')[0]));
            // Resetting through delete-all must not play the painting sound.
            Assert.DoesNotContain("PaintingWallsClip", o.Substring(o.IndexOf("deleteAllButton")));
        }
    }
}
