/*
 * Places furniture from the catalogue in a fresh Game and inspects the resulting ghost and placed
 * objects through their printed show blocks. Shown cuts the output into those blocks, Pos parses
 * their positions, and Near compares floats with a small tolerance. The tests cover ghost movement
 * and rotation, the red collision state and its toggles, catalogue badges and locks, which
 * surfaces each item accepts, and the global placing-rule buttons.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class PlacingTests
    {
        private const string Tiles = "Canvas/FurnitureHolder/View", Rules = "Canvas/GlobalPlacingRulesUI/", Red = "materials=[redMaterial";

        /// <summary>
        /// The view number selects one catalogue tile; 1 is the table, 4 the chair, 14 the picture,
        /// 15 the table lamp and 29 the locked item.
        /// </summary>
        private static string Pick(int view) => $"ui click {Tiles}{view}/MenuItemFurniture/itemButton";

        private static string Run(params string[] commands) =>
            new Game().Run(new[] { "wait 2", "ui click Canvas/MainMenuUI/playButton", "wait 1" }.Concat(commands).ToArray());

        // The `show` blocks of objects whose path starts with path, in order.
        private static string[] Shown(string output, string path) =>
            Regex.Split(output, @"\n(?! )").Where(b => b.StartsWith("Room/Pivot/Furniture/" + path)).ToArray();

        /// <summary>
        /// The text is escaped, so parentheses and brackets are counted literally.
        /// </summary>
        private static int Count(string output, string text) => Regex.Matches(output, Regex.Escape(text)).Count;

        [Fact]
        public void ATileGivesAGhostThatFollowsTheMouseRotatesAndIsPlacedWithTheDropSoundAndPuff()
        {
            var o = Run(Pick(4), "mouseat -1 0 0", "frames 1", "show Room/Pivot/Furniture/Chair(Clone)", "mouseat 0.5 0 0.5", "scroll 1",
                "hold shift", "scroll 1", "release shift", "show Room/Pivot/Furniture/Chair(Clone)", "click", "wait 1", "show Room/Pivot/Furniture/Chair(Clone)");
            var chair = Shown(o, "Chair");
            Assert.Contains("pos=(-1.00, 0.01,", chair[0]);
            // The plain scroll and the shift scroll together turn the chair to 47°.
            Assert.Contains("rot=(0.00, 47.00, 0.00)", chair[1]);
            Assert.Contains("pos=(0.50, 0.01,", chair[2]);
            Assert.Contains("Sound: PlacingClip", o.Substring(o.IndexOf("> click")));
            Assert.Contains("VFX: effect play", o);
            Assert.DoesNotContain(Red, chair[2]);
            // A placed object no longer has the red material or the CollisionChecker that a ghost
            // carries.
            Assert.DoesNotContain("CollisionChecker", chair[2]);
            Assert.DoesNotContain("Exception", o);
        }

        [Fact]
        public void TheCatalogueShowsBadgesLocksTheDlcItemAndEscapeOrTheTrashDropTheGhost()
        {
            var o = Run($"show {Tiles}4/MenuItemFurniture/newIcon", $"show {Tiles}15/MenuItemFurniture/updatedIcon",
                $"show {Tiles}1/MenuItemFurniture/newIcon", $"show {Tiles}29/MenuItemFurniture/lockIcon", $"show {Tiles}29/MenuItemFurniture/itemButton",
                Pick(29), "mouseat 0 0 1", "tree Room/Pivot 1", Pick(4), "mouseat 0 0 1", "show Canvas/ItemRemovalUI/trashcanIcon",
                "show Room/Pivot/Furniture/Chair(Clone)", "key Escape", "wait 1", "show Canvas/ItemRemovalUI/trashcanIcon", "show Room/Pivot/Furniture/Chair(Clone)",
                Pick(1), "mouseat 0 0 1", "show Room/Pivot/Furniture/Table(Clone)", "ui click Canvas/ItemRemovalUI", "click", "wait 1",
                "show Room/Pivot/Furniture/Table(Clone)", "state");
            Assert.Contains("newIcon: active=True", o);
            Assert.Contains("updatedIcon: active=True", o);
            Assert.Contains("1/MenuItemFurniture/newIcon: active=False", o);
            Assert.Contains("lockIcon: active=True", o);
            Assert.Contains("Button (disabled)", o);
            Assert.DoesNotContain("RacingSeat", o);
            // Counted from the locked pick onward, only two click sounds are expected.
            Assert.Equal(2, Count(o.Substring(o.IndexOf("> " + Pick(29))), "Sound: ClickClip"));
            Assert.Contains("trashcanIcon: active=True", o);
            Assert.Contains("trashcanIcon: active=False", o);
            // Each ghost is shown once; after Escape or the trash, the later shows print "no
            // object" and form no block.
            Assert.Single(Shown(o, "Chair"));
            Assert.Single(Shown(o, "Table"));
            Assert.Contains("no object Room/Pivot/Furniture/Chair(Clone)", o);
            Assert.Contains("no object Room/Pivot/Furniture/Table(Clone)", o);
            Assert.DoesNotContain("PlacingClip", o.Substring(o.IndexOf("> key Escape")));
            Assert.Contains("state Placing", o);
        }

        [Fact]
        public void AGhostOverlappingFurnitureIsRedAndRefusedUntilBTurnsItsCollisionOff()
        {
            var o = Run(Pick(4), "mouseat -1 0 0", "click", "wait 1", Pick(4), "mouseat -0.8 0 0.2", "frames 1",
                "show Room/Pivot/Furniture/Chair(Clone)#2", "click", "wait 1", "show Room/Pivot/Furniture/Chair(Clone)#2",
                "key B", "show Room/Pivot/Furniture/Chair(Clone)#2", "click", "wait 1", "show Room/Pivot/Furniture/Chair(Clone)#2");
            var ghost = Shown(o, "Chair(Clone)");
            // ghost[0] is red over the first chair, and ghost[1] is still a checked ghost because
            // the click was refused.
            Assert.Contains(Red, ghost[0]);
            Assert.Contains("CollisionChecker", ghost[1]);
            Assert.DoesNotContain(Red, ghost[2]);
            Assert.DoesNotContain("CollisionChecker", ghost[3]);
            // Sounds printed before the first "> ui click" (the play button) are subtracted; the
            // refused click adds none, so only the first chair and the one after B count.
            Assert.Equal(2, Count(o, "Sound: PlacingClip") - Count(o.Substring(0, o.IndexOf("> ui click")), "Sound: PlacingClip"));
        }

        [Fact]
        public void ItemsGoOnlyOnTheSurfacesTheirDataNamesAndALampOnATableFollowsIt()
        {
            var o = Run(Pick(1), "mouseat 0 0 0", "click", "wait 1", Pick(4), "mouseat 0.2 0.76 -0.3", "frames 1", "show Room/Pivot/Furniture/Chair(Clone)",
                "key Escape", Pick(15), "mouseat 0.2 0.76 -0.3", "frames 1", "click", "wait 1", "show Room/Pivot/Furniture/TableLamp(Clone)",
                "show Room/Pivot/Furniture/Table(Clone)", "key Q", "wait 1", "show Room/Pivot/Furniture/TableLamp(Clone)", "show Room/Pivot/Furniture/Table(Clone)",
                "key E", "wait 1", Pick(14), "mouseat 0 0 1", "frames 1", "show Room/Pivot/Furniture/Picture(Clone)", "mouseat 0 1.2 1.45", "click", "wait 1",
                "show Room/Pivot/Furniture/Picture(Clone)", Pick(14), "mouseat 0 2 1.55", "frames 2", "show Room/Pivot/Furniture/Picture(Clone)#2",
                "key Escape", "wait 1", Pick(1), "mouseat 0 0 1.05", "click", "wait 1", Pick(14), "mouseat -0.5 0.8 1.45", "frames 1", "click", "wait 1");
            // The chair stays at floor height even with the mouse at table-top height.
            Assert.Contains("pos=(0.20, 0.01,", Shown(o, "Chair")[0]);
            var lamp = Shown(o, "TableLamp");
            var table = Shown(o, "Table(");
            Assert.Contains("pos=(0.20, 0.78,", lamp[0]);
            Assert.Contains("ParentConstraint", lamp[0]);
            Assert.Contains("rot=(0.00, 90.00, 0.00)", lamp[1]);
            var before = Pos(lamp[0]).Zip(Pos(table[0]), (l, t) => l - t).ToArray();
            var after = Pos(lamp[1]).Zip(Pos(table[1]), (l, t) => l - t).ToArray();
            // Q turns the table 90°, so the lamp's offset (x, y, z) becomes (z, y, -x); for
            // example, (0.2, h, -0.3) becomes (-0.3, h, -0.2).
            Assert.Equal(new[] { before[2], before[1], -before[0] }, after, Near);
            var picture = Shown(o, "Picture");
            Assert.Contains(Red, picture[0]);
            // Over open floor the picture is red; on the wall it lands at about (0, 1.21, 1.42).
            Assert.Equal(new[] { 0, 1.21f, 1.42f }, Pos(picture[1]), Near);
            Assert.DoesNotContain(Red, picture[1]);
            Assert.DoesNotContain("CollisionChecker", picture[1]);
            // over the wall's top, where no floor is below, the picture stays red however long it hovers
            Assert.Contains(Red, picture[2]);
            // by a table's top, which pictures don't stand on, it still drops with the sound
            Assert.Contains("Sound: PlacingClip", o.Substring(o.LastIndexOf("> click")));
        }

        /// <summary>
        /// The 0.02 tolerance covers the two-decimal rounding of printed positions.
        /// </summary>
        private static bool Near(float a, float b) => System.Math.Abs(a - b) < 0.02f;

        /// <summary>
        /// Reads the comma-separated pos tuple with the invariant culture, so "0.50" parses the
        /// same in every locale.
        /// </summary>
        private static float[] Pos(string shown) =>
            Regex.Match(shown, @"pos=\(([^)]*)\)").Groups[1].Value.Split(", ").Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();

        [Fact]
        public void TheRuleButtonsLetFurnitureOverlapAndStandOutsideTheRoom()
        {
            // The first rule click lets chair #2 overlap; the second click turns that rule off
            // again before the out-of-room attempt.
            var o = Run(Pick(4), "mouseat -1 0 0", "click", "wait 1", $"ui click {Rules}noCollisionButton", Pick(4), "mouseat -0.8 0 0.2",
                "frames 1", "click", "wait 1", "show Room/Pivot/Furniture/Chair(Clone)#2", $"ui click {Rules}noCollisionButton", Pick(4), "mouseat 5 0 -3",
                "frames 1", "click", "wait 1", "show Room/Pivot/Furniture/Chair(Clone)#3", "key Escape", $"ui click {Rules}freePlacementButton", Pick(4),
                "mouseat 5 0 -3", "frames 1", "click", "wait 1", "show Room/Pivot/Furniture/Chair(Clone)#3");
            Assert.Contains("No Collision: True", o);
            Assert.Contains("Free Placement: True", o);
            var chairs = Shown(o, "Chair(Clone)");
            Assert.DoesNotContain(Red, chairs[0]);
            Assert.DoesNotContain("CollisionChecker", chairs[0]);
            // Outside the room with no rule on, the ghost is refused, so chairs[1] is still red
            // and checked; after Escape the next chair reuses the #3 name.
            Assert.Contains(Red, chairs[1]);
            Assert.Contains("CollisionChecker", chairs[1]);
            // With free placement on, the chair stands at x = 5, outside the room.
            Assert.Contains("pos=(5.00, 0.01,", chairs[2]);
            Assert.DoesNotContain("CollisionChecker", chairs[2]);
        }
    }
}
