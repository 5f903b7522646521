/*
 * Drives the game through custom wallpaper, floor and window-view flows, then checks the printed
 * scene and the files stored under the persistent CustomImages folder. Image writes a real PNG or
 * JPEG into the game's data folder. Upload turns one upload into the sequence of commands the
 * panel needs, and Files lists what was stored so the tests can compare disk and UI. A test that
 * needs a restart calls Run twice on the same Game, because the data folder and its saves carry
 * over between runs.
 */
using System.IO;
using System.Linq;
using StbImageWriteSharp;
using Xunit;

namespace Tests
{
    public class CustomImagesAndViewsTests
    {
        /// <summary>
        /// Panel paths end in '/', so Upload can append a child name such as uploadImageButton
        /// straight onto them.
        /// </summary>
        private const string Wall = "Canvas/CustomWallpaperUpload/panel/", Floor = "Canvas/CustomFloorUpload/panel/";
        private const string WallTiles = "Canvas/WallpapersHolder/wallView/", FloorTiles = "Canvas/FloorsHolder/floorView/";
        /// <summary>
        /// Ends in '#', so appending a number picks one window-view tile; in the test below, tile 3
        /// yields View2 and tile 5 yields View4.
        /// </summary>
        private const string Views = "Canvas/WindowViewsHolder/windowsViewsView/MenuItemWindowView#";

        /// <summary>
        /// Writes the file under the name given, inside DataFolder, so that "choose" commands can
        /// point the game's file dialog at a full path.
        /// </summary>
        private static string Image(Game game, string name, int w, int h, long padTo = 0)
        {
            var path = Path.Combine(game.DataFolder, name);
            Directory.CreateDirectory(game.DataFolder);
            using (var f = File.Create(path))
            {
                // Fills w*h*3 bytes, one RGB triple per pixel, with a repeating pattern so that
                // the encoder gets real image data.
                var px = Enumerable.Range(0, w * h * 3).Select(i => (byte)(i * 7)).ToArray();
                if (name.EndsWith(".png")) new ImageWriter().WritePng(px, w, h, ColorComponents.RedGreenBlue, f);
                else new ImageWriter().WriteJpg(px, w, h, ColorComponents.RedGreenBlue, f, 90);
                // SetLength resizes the file to exactly padTo bytes after encoding, so it can push
                // a valid image past the upload size limit; a padTo below the encoded size would
                // truncate the image instead.
                if (padTo > 0) f.SetLength(padTo);
            }
            return path;
        }

        /// <summary>
        /// Each slider is given as "name value" and becomes "slider panel+name value"; every
        /// sequence ends by showing the preview, confirming and waiting a second for the save.
        /// </summary>
        private static string[] Upload(string panel, string tile, string file, params string[] sliders) =>
            new[] { $"ui click {tile}/itemButton", "choose " + file, $"ui click {panel}uploadImageButton" }
                .Concat(sliders.Select(s => $"slider {panel}{s}"))
                .Concat(new[] { $"show {panel}preview", $"ui click {panel}confirmImageButton", "wait 1" }).ToArray();

        /// <summary>
        /// A missing directory yields an empty array rather than throwing. Names are sorted, so for
        /// one upload custom_N.json comes before custom_N.png, and the tests index on that order.
        /// </summary>
        private static string[] Files(Game game, string kind)
        {
            var dir = Path.Combine(game.DataFolder, "persistent", "CustomImages", kind);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f).ToArray() : new string[0];
        }

        [Fact]
        public void UploadedWallpaperAndFloorBecomeTilesComeBackAtStartAndDeleteAgain()
        {
            var game = new Game();
            var png = Image(game, "wall.png", 48, 24);
            var jpg = Image(game, "floor.jpg", 40, 20);
            var output = game.Run(new[] { "wait 3", "ui click Canvas/MainMenuUI/playButton", "wait 1" }
                .Concat(Upload(Wall, WallTiles + "MenuItemCustomWallpaperUpload", png, "xTilingSlider 2", "yOffsetSlider 0.5"))
                .Concat(Upload(Floor, FloorTiles + "MenuItemCustomFloorUpload", jpg, "yTilingSlider 3"))
                .Concat(new[] { "show Canvas/CustomWallpaperUpload/panel", $"tree {WallTiles.TrimEnd('/')} 1", $"tree {FloorTiles.TrimEnd('/')} 1",
                    $"ui click {WallTiles}MenuItemCustomWallpaper/itemButton", "mouseon Room/Pivot/WallNormal#2", "click", "show Room/Pivot/WallNormal#2",
                    $"ui click {FloorTiles}MenuItemCustomFloor/itemButton", "mouseon Room/Pivot/FloorTile#5", "click", "show Room/Pivot/FloorTile#5" }).ToArray());
            Assert.Matches(@"MeshRenderer materials=\[.*baseMaterial .* _BaseMap= 48x24\]", output);
            Assert.Matches(@"MeshRenderer materials=\[.*baseMaterial .* _BaseMap= 40x20\]", output);
            Assert.Contains("_BaseMap= 48x24", output);
            Assert.Contains("_BaseMap= 40x20", output);
            // The upload panel must be closed again after confirm.
            Assert.Contains("panel: active=False/False", output);
            Assert.Contains("  MenuItemCustomWallpaper\n", output);
            Assert.Contains("  MenuItemCustomFloor\n", output);
            var wall = Files(game, "Wallpaper");
            Assert.Equal(2, wall.Length);
            // wall[0] is the JSON descriptor and wall[1] the stored image, whose file name the
            // descriptor must reference.
            Assert.Matches(@"^custom_\d+\.json$", wall[0]);
            var json = File.ReadAllText(Path.Combine(game.DataFolder, "persistent", "CustomImages", "Wallpaper", wall[0]));
            Assert.Contains(wall[1], json);
            // Only xTiling was moved, so y tiling keeps 1.0; likewise, only yOffset was set, so x
            // offset stays 0.0.
            Assert.Matches(@"""tiling"": \{\s*""x"": 2\.0,\s*""y"": 1\.0", json);
            Assert.Matches(@"""offset"": \{\s*""x"": 0\.0,\s*""y"": 0\.5", json);
            var floor = Files(game, "Floor");
            // The floor was uploaded as a JPEG but must be stored as a PNG; the first four bytes
            // of the PNG signature prove the format, not just the extension.
            Assert.EndsWith(".png", floor[1]);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' },
                File.ReadAllBytes(Path.Combine(game.DataFolder, "persistent", "CustomImages", "Floor", floor[1])).Take(4));

            // The second Run is a restart: the custom tiles must be rebuilt from disk before the
            // delete button is clicked.
            output = game.Run("wait 3", $"tree {WallTiles.TrimEnd('/')} 1", $"ui click {WallTiles}MenuItemCustomWallpaper/deleteButton",
                "wait 1", $"tree {FloorTiles.TrimEnd('/')} 1", $"tree {WallTiles.TrimEnd('/')} 1");
            // before is the output up to the first "deleteButton", which is the echoed click;
            // after is the output that follows it.
            var (before, after) = (output.Split("deleteButton")[0], output.Split("deleteButton")[1]);
            Assert.Contains("  MenuItemCustomWallpaper\n  MenuItemCustomWallpaperUpload\n", before);
            Assert.Contains("  MenuItemCustomFloor\n  MenuItemCustomFloorUpload\n", after);
            Assert.Contains("  MenuItemWall\n  MenuItemCustomWallpaperUpload\n", after);
            Assert.Empty(Files(game, "Wallpaper"));
            Assert.Equal(2, Files(game, "Floor").Length);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void TooLargeCancelledOrClosedUploadsWriteNothing()
        {
            var game = new Game();
            // One byte more than 10 MiB, just over the limit the error message names.
            var big = Image(game, "big.png", 8, 8, 10 * 1024 * 1024 + 1);
            var small = Image(game, "small.png", 8, 8);
            // Clicking upload before any tile has opened the panel must be reported as
            // unreachable, not acted on.
            var output = game.Run(new[] { "wait 3", $"ui click {Wall}uploadImageButton" }
                .Concat(Upload(Wall, WallTiles + "MenuItemCustomWallpaperUpload", big))
                .Concat(Upload(Floor, FloorTiles + "MenuItemCustomFloorUpload", "cancel"))
                .Concat(new[] { $"ui click {FloorTiles}MenuItemCustomFloorUpload/itemButton", "choose " + small,
                    $"ui click {Floor}uploadImageButton", $"ui click {Floor}closeButton", "wait 1",
                    $"tree {WallTiles.TrimEnd('/')} 1", $"tree {FloorTiles.TrimEnd('/')} 1" }).ToArray());
            Assert.Contains("not reachable: " + Wall + "uploadImageButton", output);
            Assert.Contains("Image is too large. Max size is 10 MB.", output);
            Assert.Contains("File dialog \"Select a File\": cancelled", output);
            // Split pieces minus one counts the occurrences. Both must come from the two Upload
            // sequences (too large and cancelled), because the closed attempt issues neither a
            // preview nor a confirm.
            Assert.Equal(2, output.Split("No preview texture found!").Length - 1);
            Assert.Contains("  MenuItemWall\n  MenuItemCustomWallpaperUpload\n", output);
            Assert.Contains("  MenuItemFloor\n  MenuItemCustomFloorUpload\n", output);
            // None of the three failed attempts may create even the CustomImages folder.
            Assert.False(Directory.Exists(Path.Combine(game.DataFolder, "persistent", "CustomImages")));
        }

        [Fact]
        public void WindowViewTilesChangeTheStreetViewUndoAndKeepItAfterARestart()
        {
            var game = new Game();
            var view = "show Room/Pivot/WallNormal#2/View";
            var output = game.Run("wait 3", view, $"ui click {Views}3/itemButton", view, $"ui click {Views}5/itemButton", view,
                "hold ctrl", "key Z", "release ctrl", view);
            // Every show prints one _RoomTex; Skip(1) drops the text before the first one, and the
            // first five characters give the view name: View0 at start, View2, View4, then View2
            // again after undo.
            Assert.Equal(new[] { "View0", "View2", "View4", "View2" },
                output.Split("_RoomTex=").Skip(1).Select(s => s.Substring(0, 5)));
            output = game.Run("wait 3", view);
            // After the restart the undone state persists, with the weather suffix Sunny added to
            // the texture name.
            Assert.Contains("_RoomTex=View2Sunny", output);
        }
    }
}
