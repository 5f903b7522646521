/*
 * End-to-end checks of the blueprint editor and of the room it builds. Each test starts one Game,
 * feeds it a flat list of text commands and asserts on the printed transcript. The helpers build
 * groups of commands: Play leaves the main menu, Clear empties the blueprint, and Drag and Loop
 * trace grid points. Run joins the groups in order, so later groups act on whatever state earlier
 * ones left. Count and After then cut up the transcript, where every typed command is echoed after
 * a line-starting "> ".
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class BlueprintAndRoomTests
    {
        private const string Ui = "Canvas/BlueprintUI/", Lines = Ui + "LineDrawer/Lines", Pivot = "Room/Pivot", Message = "Canvas/BlueprintMessageLogger/text",
            Tiles = "Canvas/FurnitureHolder/View", NotClosed = "text=\"Shape of the room should be closed\"", TooSmall = "text=\"Room should be at least 2x2\"";

        private static readonly string[] Play = { "wait 3", "ui click Canvas/MainMenuUI/playButton", "wait 1" };

        // Everything deleted (confirmed).
        private static readonly string[] Clear = { $"ui click {Ui}deleteAllButton", $"ui click {Ui}confirmationPanel/yesButton", "wait 1" };

        // The pointer dragged over grid points with the left button held.
        private static string Drag(params (int, int)[] points) =>
            "ui drag " + string.Join(" ", points.Select(p => $"{Ui}LineDrawer/Grid/Point_{p.Item1}_{p.Item2}"));

        /// <summary>
        /// Drags through the points Player.Scenes.RoomLoop gives for a start point and size; a 3 by
        /// 2 loop yields the 10 lines and 6 floor tiles asserted below.
        /// </summary>
        private static string Loop(int i, int j, int w, int h) => Drag(Player.Scenes.RoomLoop(i, j, w, h).ToArray());

        private static string Run(params string[][] commands) => new Game().Run(commands.SelectMany(c => c).ToArray());

        /// <summary>
        /// Counts literal matches: Regex.Escape keeps a pattern such as "(" in Count(hidden[0],
        /// "(") from being read as regex syntax, which would throw.
        /// </summary>
        private static int Count(string output, string text) => Regex.Matches(output, Regex.Escape(text)).Count;

        // What the n-th typing of the command printed.
        private static string After(string output, string command, int n = 1) => output.Split("> " + command)[n].Split("\n> ")[0];

        [Fact]
        public void DrawingAClosedRoomAndLeavingTheBlueprintBuildsIt()
        {
            // Opens the blueprint, clears it, draws a 3 by 2 loop and leaves, then returns and
            // drags from (2,2) to (3,4); the Lines tree is listed before the loop, after it and
            // after that drag.
            var o = Run(Play, new[] { "ui click Canvas/LeftUIMenu/bluePrintButton", "state" }, Clear,
                new[] { $"tree {Lines} 1", Loop(2, 2, 3, 2), $"tree {Lines} 1", "key Tab", "state", "room", "key Tab", Drag((2, 2), (3, 2), (3, 3), (3, 4)),
                    $"tree {Lines} 1", "key Tab", "room" });
            Assert.Contains("state BluePrint", o);
            Assert.Equal(0, Count(After(o, "tree " + Lines), "  Line"));
            Assert.Equal(10, Count(After(o, "ui drag"), "Sound: PlacingClip"));
            Assert.Equal(10, Count(After(o, "tree " + Lines, 2), "  Line"));
            Assert.Contains("state Placing", o);
            Assert.Contains("room walls=10 outer=10 inner=0 floor=6 ceiling=6 columns=4", o);
            // A drag along a drawn line goes on drawing from that line's end.
            Assert.Equal(12, Count(After(o, "tree " + Lines, 3), "  Line"));
            // The drag adds two lines (10 → 12), and both become inner walls: walls 12, outer
            // still 10, floor still 6.
            Assert.Contains("room walls=12 outer=10 inner=2 floor=6 ceiling=6 columns=4", o);
            Assert.DoesNotContain("Exception", o);
        }

        [Fact]
        public void OpenShapesAndRoomsNarrowerThanTwoAreRefusedWithTheirMessageAndInnerLinesBecomeInnerWalls()
        {
            // Each layout is drawn on a cleared blueprint. The first four are open (part of a
            // loop, a loop plus a loose segment, two separate loops, one segment). The next two
            // are loops narrower than 2 (1 by 1, 1 by 3), and the last is a 4 by 3 loop crossed by
            // an inner line, which is accepted.
            var cases = new[]
            {
                new[] { Drag(Player.Scenes.RoomLoop(2, 2, 3, 2).Take(9).ToArray()) },
                new[] { Loop(2, 2, 2, 2), Drag((6, 2), (7, 2)) },
                new[] { Loop(2, 2, 2, 2), Loop(6, 2, 2, 2) },
                new[] { Drag((2, 2), (3, 2)) },
                new[] { Loop(2, 2, 1, 1) },
                new[] { Loop(2, 2, 1, 3) },
                new[] { Loop(2, 2, 4, 3), Drag((3, 2), (3, 3), (4, 3)) },
            };
            var o = Run(Play, new[] { "key Tab" }, cases.SelectMany(c => Clear.Concat(c).Concat(new[] { "key Tab", $"show {Message}", "state" })).ToArray(),
                new[] { "room", "ui click Canvas/innerWallsToggleButton", "wait 1", "room", $"show {Pivot}/WallInner#1" });
            // Splitting at "> key Tab", piece 0 comes before any Tab and piece 1 follows the Tab
            // that enters the blueprint, hence Skip(2). Each remaining piece is cut at the next ">
            // ui click", which is the first click of the following Clear, so tabs[i] holds case
            // i's leave attempt.
            var tabs = o.Split("> key Tab").Skip(2).Select(s => s.Split("> ui click")[0]).ToArray();
            for (var i = 0; i < 6; i++)
            {
                Assert.Contains(i < 4 ? NotClosed : TooSmall, tabs[i]);
                Assert.Contains("Sound: BlueprintErrorClip", tabs[i]);
                Assert.Contains("state BluePrint", tabs[i]);
            }
            Assert.Contains("state Placing", tabs[6]);
            Assert.DoesNotContain("BlueprintErrorClip", tabs[6]);
            // The 4 by 3 loop gives 12 floor tiles and 14 outer walls, and the inner line adds 2
            // walls, 16 in all.
            Assert.Contains("room walls=16 outer=14 inner=2 floor=12 ceiling=12 columns=5", o);
            // The second hidden-wall list, printed after the inner-walls toggle, begins with the
            // whole first list and has two more entries, as many as there are inner walls.
            var hidden = o.Split("hidden walls:").Skip(1).Select(s => s.Split('\n')[0]).ToArray();
            Assert.StartsWith(hidden[0], hidden[1]);
            Assert.Equal(Count(hidden[0], "(") + 2, Count(hidden[1], "("));
            Assert.Contains("scale=(100.00, 10.00, 100.00)", After(o, $"show {Pivot}/WallInner#1"));
        }

        [Fact]
        public void RightDragAndTheEraserRemoveLinesAndDeletingFurnitureAsksFirst()
        {
            // Places a chair from tile 4, enters the blueprint, answers no and then yes to
            // deleting all furniture, right-drags from point (5,2) over Line#3 and Line#4, erases
            // Line#1, and redraws with the pencil before leaving.
            var o = Run(Play, new[] { $"ui click {Tiles}4/MenuItemFurniture/itemButton", "mouseat 0 0 0", "click", "wait 1", "key Tab",
                $"ui click {Ui}deleteAllFurnitureButton", $"show {Ui}confirmationPanel/deleteFurnitureText", $"show {Ui}confirmationPanel/deleteAllText",
                $"ui click {Ui}confirmationPanel/noButton", "wait 1", $"show {Ui}confirmationPanel", $"tree {Pivot} 2", $"ui click {Ui}deleteAllFurnitureButton",
                $"ui click {Ui}confirmationPanel/yesButton", "wait 1", $"tree {Pivot} 2", $"ui drag 1 {Ui}LineDrawer/Grid/Point_5_2 {Lines}/Line#3 {Lines}/Line#4",
                "wait 1", $"tree {Lines} 1", "key Tab", $"show {Message}", $"ui click {Ui}eraserButton", $"ui click {Lines}/Line#1", "wait 1", $"tree {Lines} 1",
                $"ui click {Ui}pencilButton", Drag((5, 2), (6, 2)), Drag((7, 2), (8, 2), (9, 2)), $"ui click {Ui}leaveBlueprintButton", "state", "room" });
            Assert.Contains("deleteFurnitureText: active=True", o);
            Assert.Contains("deleteAllText: active=False", o);
            Assert.Contains("confirmationPanel: active=False", o);
            Assert.Contains("Chair(Clone)", After(o, $"tree {Pivot} 2"));
            Assert.DoesNotContain("Chair(Clone)", After(o, $"tree {Pivot} 2", 2));
            // Deleting furniture keeps the walls: 14 WallNormal children, matching walls=14 in the
            // final listing.
            Assert.Equal(14, Count(After(o, $"tree {Pivot} 2", 2), "  WallNormal"));
            Assert.Equal(2, Count(After(o, "ui drag 1"), "Sound: RemovingClip"));
            // Two right-dragged lines leave 12, Tab refuses the open shape, and the eraser brings
            // it to 11. The two pencil drags add three segments (11 + 3 = 14), so leaving is
            // accepted with the 14-wall room again.
            Assert.Equal(12, Count(After(o, $"tree {Lines} 1"), "  Line"));
            Assert.Contains(NotClosed, o);
            Assert.Equal(11, Count(After(o, $"tree {Lines} 1", 2), "  Line"));
            Assert.Contains("state Placing", o);
            Assert.Contains("room walls=14 outer=14 inner=0 floor=12 ceiling=12 columns=4", o);
        }

        [Fact]
        public void TheBuiltRoomGetsItsCollidersAndShadowsOnceAndHidesTheWallsFacingTheCameraAsItTurns()
        {
            var o = Run(Play, new[] { "ui exit", "room", $"tree {Pivot} 1", $"show {Pivot}/WallNormal#1", "key Q", "wait 1", "room", "key Tab",
                $"tree {Pivot} 1", "key Tab", "wait 1", $"tree {Pivot} 1" });
            Assert.Contains("room walls=14 outer=14 inner=0 floor=12 ceiling=12 columns=4", o);
            var trees = o.Split($"> tree {Pivot} 1").Skip(1).ToArray();
            // The three counts per part are taken before the turn, in the blueprint and after
            // leaving it. Colliders drop to 0 in the blueprint while shadows stay, and returning
            // restores the first count instead of adding a second set; the trailing "\n" restricts
            // the match to lines holding exactly that name.
            foreach (var (part, n) in new[] { ("WallCollider", 14), ("ColumnCollider", 4), ("WallShadow", 14), ("ColumnShadow", 8) })
                Assert.Equal(new[] { n, part.EndsWith("Collider") ? 0 : n, n }, trees.Select(t => Count(t, "  " + part + "\n")));
            Assert.Contains("scale=(100.00, 100.00, 100.00)", After(o, $"show {Pivot}/WallNormal#1"));
            Assert.Contains("Center: (-1.03, 1.00, 1.50), Extents: (0.50, 1.00, 0.05)", After(o, $"show {Pivot}/WallNormal#1"));
            // These are the two hidden-wall listings, from before and after Q. Each has seven
            // positions: three at x 2.47 appear in both, while the other four move from y -1.50 to
            // 1.50.
            Assert.Contains("hidden walls: (2.47, 1.00) (2.47, 0.00) (2.47, -1.00) (1.97, -1.50) (0.97, -1.50) (-0.03, -1.50) (-1.03, -1.50)\n", o);
            Assert.Contains("hidden walls: (-1.03, 1.50) (-0.03, 1.50) (0.97, 1.50) (1.97, 1.50) (2.47, 1.00) (2.47, 0.00) (2.47, -1.00)\n", o);
        }

        [Fact]
        public void AWindowAndADoorOnAWallHideAndShowWithItAndTheWallShaderCutsTheWindowOut()
        {
            const string window = "show " + Pivot + "/Furniture/Window(Clone)", door = "show " + Pivot + "/Furniture/Door(Clone)", wall = "show " + Pivot + "/WallNormal#2";
            var o = Run(Play, new[] { $"ui click {Tiles}18/MenuItemFurniture/itemButton", "mouseat 0 0.8 1.45", "click", "wait 1",
                $"ui click {Tiles}19/MenuItemFurniture/itemButton", "mouseat 1.5 0.5 1.45", "click", "wait 1", wall, window, door, "key Q", "wait 1",
                wall, window, door, "key E", "wait 1", window, door });
            // The wall's material holds the window as window0, at about (0, 1.3, 1.4) with bound
            // (0.05, 0.5, 0.5); the \d leaves the second decimal free. After Q the entry is gone.
            Assert.Matches(@"window0=\(0\.00, 1\.3\d, 1\.4\d, 0\.00\) bound=\(0\.05, 0\.50, 0\.50, 0\.00\)", After(o, wall));
            Assert.DoesNotContain("window0", After(o, wall, 2));
            foreach (var shown in new[] { window, door })
                Assert.Equal(new[] { false, true, false }, Enumerable.Range(1, 3).Select(n => After(o, shown, n).Contains("MeshRenderer (disabled)")));
            Assert.Contains("BoxCollider (disabled)", After(o, door, 2));
        }
    }
}
