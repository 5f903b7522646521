/*
 * Runs scripted game sessions through command strings and checks the text they return. The tests
 * cover how a placed chair is selected, moved, deleted, duplicated, mirrored, scaled, recoloured
 * and undone. Every test except the scale test goes through Run, which starts play, places one
 * chair from furniture view 4 at (-1, 0, 0), then appends the test's own commands. Shown cuts the
 * output into `show` blocks for one path, and Scales and Sprite pull the asserted values out of
 * those blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using StbImageWriteSharp;
using Xunit;

namespace Tests
{
    public class SelectingTests
    {
        /// <summary>
        /// Shown matches these paths against block headers after cutting anything from a `#` on, so
        /// Chair + "#2" still matches under the plain Chair header.
        /// </summary>
        private const string Menu = "Canvas/SelectingMenu/", Scale = "Canvas/ScaleToolManager/scalePanel/", Chair = "Room/Pivot/Furniture/Chair(Clone)",
            Tiles = "Canvas/FurnitureHolder/View", View = "Room/Pivot/WallNormal#2/View", Selected = "materials=[selectedMaterial";
        /// <summary>
        /// Select clicks at (-1, 0.4, 0), just above the chair that Run places at (-1, 0, 0). Undo
        /// expands through Keys to hold ctrl, key Z, release ctrl, wait 1.
        /// </summary>
        private static readonly string[] Undo = Keys("ctrl", "Z"), Redo = Keys("ctrl", "Y"), Select = At(-1, 0.4f, 0);

        /// <summary>
        /// Every key except the last is held, the last is pressed, and the held keys are released
        /// in reverse order. For example, Keys("ctrl", "shift", "Z") gives hold ctrl, hold shift,
        /// key Z, release shift, release ctrl, wait 1.
        /// </summary>
        private static string[] Keys(params string[] held) =>
            held.SkipLast(1).Select(k => "hold " + k).Append("key " + held[^1]).Concat(held.SkipLast(1).Reverse().Select(k => "release " + k)).Append("wait 1").ToArray();

        /// <summary>
        /// Invariant formatting keeps a dot as the decimal mark in any culture, so At(-1, 0.4f, 0)
        /// gives "mouseat -1 0.4 0".
        /// </summary>
        private static string[] At(float x, float y, float z) => new[] { FormattableString.Invariant($"mouseat {x} {y} {z}"), "click", "wait 1" };

        /// <summary>
        /// Place clicks a tile's item button, then clicks the target point. For example, Place(15,
        /// 1, tile: "MenuItemFurniture#2") clicks View15/MenuItemFurniture#2/itemButton, then runs
        /// mouseat 1 0 0, click, wait 1.
        /// </summary>
        private static string[] Place(int view, float x, float y = 0, float z = 0, string tile = "MenuItemFurniture") =>
            At(x, y, z).Prepend($"ui click {Tiles}{view}/{tile}/itemButton").ToArray();

        private static string Run(params object[] commands) => Run(new Game(), commands);

        /// <summary>
        /// Each command is either a string[] that is spread in place or a single string; any other
        /// type fails the cast. The first chair's placement therefore comes before every test's own
        /// steps.
        /// </summary>
        private static string Run(Game game, params object[] commands) =>
            game.Run(new[] { "wait 2", "ui click Canvas/MainMenuUI/playButton", "wait 1" }.Concat(Place(4, -1))
                .Concat(commands.SelectMany(c => c as string[] ?? new[] { (string)c })).ToArray());

        private static string[] Show(params string[] paths) => paths.Select(p => "show " + p).ToArray();

        // The `show` blocks of the object at path, in order.
        private static string[] Shown(string output, string path) =>
            Regex.Split(output, @"\n(?! )").Where(b => b.StartsWith(path.Split('#')[0] + ":")).ToArray();

        /// <summary>
        /// Takes the whole-number parts of each block's scale=(x.00, y.00, z.00) and joins them.
        /// Axes are joined with commas and blocks with spaces, so two blocks mirrored then restored
        /// read "-100,100,100 100,100,100".
        /// </summary>
        private static string Scales(string output, string path) =>
            string.Join(" ", Shown(output, path).Select(b => Regex.Match(b, @"scale=\(([-\d]+)\.00, ([-\d]+)\.00, ([-\d]+)").Groups.Values.Skip(1).Select(g => g.Value))
                .Select(s => string.Join(",", s)));

        /// <summary>
        /// Captures the word characters after sprite=, or an empty string when the block has none.
        /// </summary>
        private static string Sprite(string shown) => Regex.Match(shown, "sprite=(\\w*)").Groups[1].Value;

        [Fact]
        public void AClickSelectsAPieceWithItsMenuAndEscapeOrAClickElsewhereDropsIt()
        {
            // The chair is selected and shown. Escape drops the selection, then a second selection
            // is dropped by clicking empty floor at (0, 0, -3); chair and menu are shown after
            // each drop.
            var o = Run(Select, Show(Chair), $"tree {Menu}colorTransform 1", "key Escape", "state", Show(Chair, Menu), Select, At(0, 0, -3), Show(Chair, Menu));
            var chair = Shown(o, Chair);
            // Only the first chair block, taken while selected, carries the white-tinted selection
            // material.
            Assert.Contains(Selected + " RGBA(1.000, 1.000, 1.000, 1.000), selectedMaterial", chair[0]);
            Assert.Contains("ColorButton1\n  ColorButton2 (inactive)", o);
            Assert.Contains("state Placing", o);
            // Both later blocks, after Escape and after the click elsewhere, show the chair's own
            // material again.
            Assert.All(chair.Skip(1), c => Assert.Contains("materials=[Chair0 (Instance)", c));
            // Trimming the slash makes the path match the menu's own header line rather than its
            // children.
            Assert.All(Shown(o, Menu.TrimEnd('/')), m => Assert.Contains("active=False", m));
            Assert.DoesNotContain("Exception", o);
        }

        [Fact]
        public void MoveDeleteAndDuplicateUndoAndRedoWithCtrlOrCmd()
        {
            // Three groups follow. First the chair is moved to (0.5, 0, 0.5) with M, undone with
            // cmd+Z and redone with ctrl+shift+Z. Then it is deleted, restored with Undo and
            // deleted again with cmd+Y, and Undo brings it back. Finally ctrl+V duplicates it, the
            // copy is placed at (1, 0, -0.5), undone with Undo and redone with cmd+shift+Z.
            var o = Run(Select, "key M", At(0.5f, 0, 0.5f), Show(Chair), Keys("cmd", "Z"), Show(Chair), Keys("ctrl", "shift", "Z"), Show(Chair),
                At(0.5f, 0.4f, 0.5f), "key Delete", Show(Chair), Undo, Show(Chair), Keys("cmd", "Y"), Show(Chair), Undo,
                At(0.5f, 0.4f, 0.5f), "hold ctrl", "key V", "release ctrl", At(1, 0, -0.5f), Show(Chair + "#2"), Undo, Show(Chair + "#2"),
                Keys("cmd", "shift", "Z"), Show(Chair + "#2"));
            var chair = Shown(o, Chair);
            // The first three blocks read x 0.5, -1, 0.5: moved, undone, redone.
            Assert.Equal(new[] { "0.50", "-1.00", "0.50" }, chair.Take(3).Select(c => Regex.Match(c, @"pos=\(([-\d.]+)").Groups[1].Value));
            // Blocks 3 to 5 are delete, undo, redo (False, True, False). Blocks 6 to 8 are the
            // duplicate shown, undone, redone (True, False, True).
            Assert.Equal(new[] { "False", "True", "False", "True", "False", "True" }, chair.Skip(3).Select(c => Regex.Match(c, "active=(\\w+)").Groups[1].Value));
            // The duplicate lands at (1.00, 0.01, -0.52) for a click at (1, 0, -0.5).
            Assert.Contains("pos=(1.00, 0.01, -0.52)", chair[6]);
        }

        [Fact]
        public void MirrorAndCollisionAreUndoableCommands()
        {
            var collision = "show " + Menu + "collisionButton";
            // The command order is mirror, collision button, then B. The first Undo reverts B, the
            // next two revert the collision click and the mirror, and Redo reapplies the mirror.
            var o = Run(Select, $"ui click {Menu}mirrorButton", Show(Chair), collision, $"ui click {Menu}collisionButton", collision, "key B", collision,
                "key Escape", Undo, Select, collision, "key Escape", Undo, Undo, Show(Chair), Redo, Show(Chair), Select, collision);
            // The x scale reads -100 after mirroring, 100 after the two Undos, and -100 after
            // Redo.
            Assert.Equal("-100,100,100 100,100,100 -100,100,100", Scales(o, Chair));
            // The collision sprite starts active, is disabled by the button, turns active with B,
            // is disabled again when Undo reverts B, and is active after the collision click is
            // undone.
            Assert.Equal(new[] { "collisionActive", "collisionDisabled", "collisionActive", "collisionDisabled", "collisionActive" },
                Shown(o, Menu + "collisionButton").Select(Sprite));
        }

        [Fact]
        public void TheScaleToolScalesPerAxisWithinTheLocksShowsTheRealSizeAndApplyingIsOneCommand()
        {
            var size = "show " + Scale + "sizeText";
            // A "scroll 1" sits between picking the tile and placing it. A picture from view 14 is
            // then placed on the wall, scaled on X and Z, dropped with Escape, and the last
            // command is undone.
            var o = new Game().Run("wait 2", "ui click Canvas/MainMenuUI/playButton", "wait 1", $"ui click {Tiles}4/MenuItemFurniture/itemButton", "scroll 1",
                "mouseat -1 0 0", "click", "wait 1", "mouseat -1 0.4 0", "click", "wait 1", $"ui click {Menu}scaleButton", size, $"slider {Scale}sliderY 2",
                size, "ui click Canvas/GeneralSettings/nextMeasurementsOption", size, $"ui click {Scale}applyButton", "wait 1", "show " + Scale.TrimEnd('/'),
                "show " + Chair, "hold ctrl", "key Z", "release ctrl", "show " + Chair, "hold ctrl", "key Y", "release ctrl", "show " + Chair,
                $"ui click {Tiles}14/MenuItemFurniture/itemButton", "mouseat 0 1.2 1.45", "click", "wait 1", "mouseat 0 1.4 1.42", "click", "wait 1",
                $"ui click {Menu}scaleButton", $"slider {Scale}sliderX 2", $"slider {Scale}sliderZ 2", "show Room/Pivot/Furniture/Picture(Clone)", "key Escape",
                "wait 1", "hold ctrl", "key Z", "release ctrl", "show Room/Pivot/Furniture/Picture(Clone)");
            // The only texts captured are the three size reads. Doubling Y turns 90 cm into 180
            // cm, and the next measurement option switches to metres.
            Assert.Equal(new[] { "50 x 90 x 50 cm", "50 x 180 x 50 cm", "0.5 x 1.8 x 0.5 m" }, Regex.Matches(o, "text=\"([^\"]*)\"").Select(m => m.Groups[1].Value));
            Assert.Contains("scalePanel: active=False", o);
            // One Undo takes back the whole applied Y scale of 200 and one Redo restores it.
            Assert.Equal("100,200,100 100,100,100 100,200,100", Scales(o, Chair));
            // Both X and Z sliders were set to 2, but only Z reaches 200; X stays at 100.
            Assert.Equal("100,100,200 100,100,100", Scales(o, "Room/Pivot/Furniture/Picture(Clone)"));
            // The picture's second block is inactive at scale 100. The Undo after Escape therefore
            // took back the picture's placement, not its unapplied scale.
            Assert.Contains("active=False", Shown(o, "Room/Pivot/Furniture/Picture(Clone)")[1]);
        }

        [Fact]
        public void AColourButtonOpensThePickerOnItsMaterialAndTheChangeUndoes()
        {
            var picker = "Canvas/ColorSelectionManager/ColorPicker/";
            var o = Run(Select, $"ui click {Menu}colorTransform/ColorButton1", Show(picker + "hexInput"), $"type {picker}hexInput FF0000", "wait 1.5",
                $"ui click {picker}closeButton", Show(Chair), Undo, Show(Chair), Redo, Show(Chair), Select, Show($"{Menu}colorTransform/ColorButton1/colorIcon"));
            // The hex field opens on the material's current white.
            Assert.Contains("text=\"FFFFFF\"", o);
            // The green channel of the Chair1 material reads 0 after picking FF0000, 1 after Undo,
            // and 0 after Redo.
            Assert.Equal(new[] { "0.000", "1.000", "0.000" }, Shown(o, Chair).Select(c => Regex.Match(c, @"Chair1 \(Instance\) RGBA\(1.000, ([\d.]+)").Groups[1].Value));
            // Reselecting shows the first colour button's icon tinted with the new red.
            Assert.Contains("Image color=RGBA(1.000, 0.000, 0.000, 1.000) sprite=colorIcon", o);
        }

        [Fact]
        public void SwitchAndImageButtonsShowForPiecesThatHaveThemAndWork()
        {
            var game = new Game();
            // The image is written into the game's data folder before the session starts. `choose`
            // later names this file.
            var image = Path.Combine(Directory.CreateDirectory(game.DataFolder).FullName, "image.png");
            // 48 bytes is 4 x 4 pixels x 3 RGB channels, all zero.
            using (var f = File.Create(image)) new ImageWriter().WritePng(new byte[48], 4, 4, ColorComponents.RedGreenBlue, f);
            string lamp = "Room/Pivot/Furniture/TorchereLamp(Clone)/Light", picture = "Room/Pivot/Furniture/Picture(Clone)", buttons = $"tree {Menu.TrimEnd('/')} 1";
            // The chair's button tree is read, then a piece from view 15 tile #2 is placed at (1,
            // 0, 0) and selected at (1, 1, 0). Its switch is used, then a picture from view 14
            // gets the uploaded image, which is undone and redone.
            var o = Run(game, Select, buttons, "key Escape", Place(15, 1, tile: "MenuItemFurniture#2"), At(1, 1, 0), buttons, Show(Menu + "switchButton"),
                $"ui click {Menu}switchButton", Show(lamp), At(1, 1, 0), Show(lamp, Menu + "switchButton"), "key Escape", Show(lamp),
                Place(14, 0, 1.2f, 1.45f), At(0, 1.4f, 1.42f), buttons, "choose " + image, $"ui click {Menu}imageUploadButton", Show(picture), Undo, Show(picture),
                Redo, Show(picture));
            // Each tree is the output after an echoed buttons command, up to the next echoed
            // command. The added newline lets an active button with no "(inactive)" suffix match
            // as "name\n".
            var trees = o.Split("> " + buttons).Skip(1).Select(t => t.Split("\n> ")[0] + "\n").ToArray();
            // The chair has none of the four optional buttons.
            Assert.All(new[] { "switchButton (inactive)", "imageUploadButton (inactive)", "muteButton (inactive)", "animsButton (inactive)" }, b => Assert.Contains(b, trees[0]));
            Assert.Contains("switchButton\n", trees[1]);
            Assert.Contains("imageUploadButton\n", trees[2]);
            // Only the two switchButton show blocks match, so the first reads activeSwitch and the
            // second disabledSwitch.
            Assert.Equal(new[] { "activeSwitch", "disabledSwitch" }, Regex.Matches(o, @"Selecting(Menu/\w+Button: [^\n]*\n  Image [^\n]*)").Select(m => Sprite(m.Value)));
            Assert.Equal(new[] { "True", "False", "True" }, Shown(o, lamp).Select(l => Regex.Match(l, "active=(\\w+)").Groups[1].Value));
            // The uploaded 4x4 texture is on the picture, gone after Undo, and back after Redo.
            Assert.Equal(new[] { true, false, true }, Shown(o, picture).Select(p => p.Contains("PictureImage RGBA(1.000, 1.000, 1.000, 1.000) _BaseMap= 4x4")));
        }

        [Fact]
        public void TwentyCommandsAreKeptAndUndoWaitsWhileAGhostIsOut()
        {
            // The 21 mirrors go past the 20-command history. Undo is pressed while a new chair
            // ghost is held at (1, 0, 0), then Escape drops the ghost and Undo is pressed 21
            // times.
            var o = Run(Select, Enumerable.Repeat($"ui click {Menu}mirrorButton", 21).ToArray(), "key Escape", $"ui click {Tiles}4/MenuItemFurniture/itemButton",
                "mouseat 1 0 0", Undo, Show(Chair), "key Escape", Enumerable.Repeat(Undo, 21).SelectMany(u => u).ToArray(), Show(Chair));
            // 21 mirrors leave x at -100. The Undo during the ghost changes nothing. Only 20
            // mirrors remain to undo, an even count, so x ends at -100 again.
            Assert.Equal("-100,100,100 -100,100,100", Scales(o, Chair));
            // The chair's own placement has fallen out of the history, so no Undo removes it.
            Assert.All(Shown(o, Chair), c => Assert.Contains("active=True", c));
        }

        [Fact]
        public void TheHistoryIsClearedOnSaveLoadDeletingAllOrTheFurnitureAndANewRoomSizeButNotOnTheSameSize()
        {
            string point = "Canvas/BlueprintUI/LineDrawer/Grid/Point_", blueprint = "Canvas/BlueprintUI/", mirror = $"ui click {Menu}mirrorButton";
            string Drag(params string[] points) => "ui drag " + string.Join(" ", points.Select(p => point + p));
            string ViewTile(int i) => $"ui click Canvas/WindowViewsHolder/windowsViewsView/MenuItemWindowView#{i}/itemButton";
            // Each section makes history, then triggers one event before Undo. The events are: an
            // autosave after the option is set one step lower and 61 s pass, a wall drag, deleting
            // all furniture, and drawing a new closed outline after deleting all. The last two are
            // extending the room and loading room slot 2.
            var o = Run(Select, mirror, "key Escape", "ui click Canvas/GeneralSettings/previousAutoSaveOption", "wait 61", Undo, Show(Chair),
                Select, mirror, mirror, "key Escape", "key Tab", Drag("6_2", "6_3"), "key Tab", Undo, Show(Chair),
                Select, mirror, "key Escape", "key Tab", $"ui click {blueprint}deleteAllFurnitureButton", $"ui click {blueprint}confirmationPanel/yesButton",
                "wait 1", "key Tab", Undo, ViewTile(3), "key Tab", $"ui click {blueprint}deleteAllButton", $"ui click {blueprint}confirmationPanel/yesButton", "wait 1",
                Drag("5_2", "6_2", "7_2", "8_2", "9_2", "9_3", "9_4", "9_5", "8_5", "7_5", "6_5", "5_5", "5_4", "5_3", "5_2"), "key Tab", Undo, Show(View),
                ViewTile(5), "key Tab", Drag("9_2", "10_2", "10_3", "10_4", "10_5", "9_5"), "key Tab", "room", Undo, Show(View),
                ViewTile(3), "ui click Canvas/MainMenuUI/openRoomSelectionButton", "wait 1", "ui click Canvas/RoomsSelectionManager/Slot2/button", "wait 3",
                Undo, Show(View));
            // After the autosave, Undo leaves -100. The second pair of mirrors returns to -100,
            // and the Undo after the same-size drag reverts one mirror to 100.
            Assert.Equal("-100,100,100 100,100,100", Scales(o, Chair));
            // The `room` command, run after the extension drag, prints this wall and floor count.
            Assert.Contains("room walls=19 outer=16 inner=3 floor=15", o);
            Assert.DoesNotContain("Exception", o);
            // Each text after "_RoomTex=" is cut to five characters. The middle View4 shows that
            // the Undo after the extension kept the view picked from tile 5.
            Assert.Equal(new[] { "View2", "View4", "View2" }, o.Split("_RoomTex=").Skip(1).Select(s => s.Substring(0, 5)));
        }

        [Fact]
        public void APieceDeletedAgainAfterAnUndoComesBackOnTheNextUndo()
        {
            // Delete, undo, reselect and delete again; the final Undo must restore the second
            // deletion.
            var o = Run(Select, "key Delete", Undo, Select, "key Delete", Undo, Show(Chair));
            Assert.Contains("active=True", Shown(o, Chair).Last());
            Assert.DoesNotContain("Exception", o);
        }

        [Fact]
        public void ARestoredDeletionSurvivesSavingAndAnUndonePlacementDroppedByANewOneIsNotSaved()
        {
            var game = new Game();
            // The piece placed from view 1 is undone, and a new chair is placed at (1, 0, -1)
            // right after.
            Run(game, Select, "key Delete", Undo, Place(1, 1), Undo, Place(4, 1, 0, -1));
            // A second Run on the same Game reads what the first session left behind.
            var o = game.Run("wait 3", "tree Room/Pivot/Furniture 1");
            // Two chairs are present: the original, restored by Undo, and the new one.
            Assert.Equal(2, Regex.Matches(o, @"\n  Chair\(Clone\)").Count);
            // The undone placement from view 1 was replaced by the newer command, so it was not
            // saved.
            Assert.DoesNotContain("Table", o);
        }
    }
}
