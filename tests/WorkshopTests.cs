/*
 * Checks Steam Workshop uploading and importing by writing files into the game's data folder and
 * reading back what the game writes there. Write puts bytes into a folder it creates and returns
 * the path. Scale builds the bytes a .bin file is expected to hold, and Png is a small image used
 * for icons and wallpaper.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class WorkshopTests
    {
        private const string Panel = "Canvas/WorkshopUI/Wallpaper/";
        private static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAECAIAAAA8r+mnAAAAEUlEQVR42mM4YWSEFTFQTwIAZo0lgbBOLRYAAAAASUVORK5CYII=");

        private static string Write(string folder, string name, byte[] data)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, name), data);
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// Two floats and then the integer 1, 12 bytes in BitConverter's machine byte order;
        /// Scale(2, 0.5f) matches the x and y sliders set on upload.
        /// </summary>
        private static byte[] Scale(float x, float y) => BitConverter.GetBytes(x).Concat(BitConverter.GetBytes(y)).Concat(BitConverter.GetBytes(1)).ToArray();

        [Fact]
        public void UploadRefusesNoTitleAndBigImageThenPutsTheWallpaperInTheWorkshop()
        {
            var game = new Game();
            var files = Path.Combine(game.DataFolder, "files");
            // Png followed by 1 << 20 zero bytes is over 1,048,576 bytes, which trips the "less
            // than 1 MB" check.
            var big = Write(files, "big.png", Png.Concat(new byte[1 << 20]).ToArray());
            // The first upload has no title and the second the oversized image. The third has the
            // small image with x 2 and y 0.5, and its button is shown right after and two frames
            // later.
            var output = game.Run("wait 3", "ui click Canvas/MainMenuUI/openWorkshopButton", "ui click Canvas/WorkshopUI/WallpaperTab/button",
                "ui click " + Panel + "uploadToWorkshop", "show Canvas/UploadMessagesManager/errorCanvasGroup/Text",
                "type " + Panel + "workshopTitle Red brick", "choose " + big, "ui click " + Panel + "uploadImage",
                "ui click " + Panel + "uploadToWorkshop", "show Canvas/UploadMessagesManager/errorCanvasGroup/Text",
                "choose " + Write(files, "brick.png", Png), "ui click " + Panel + "uploadImage",
                "slider " + Panel + "xSlider 2", "slider " + Panel + "ySlider 0.5", "ui click " + Panel + "uploadToWorkshop",
                "show " + Panel + "uploadToWorkshop", "frames 2", "show " + Panel + "uploadToWorkshop");
            // Interactable False and then True means the button is disabled while the upload runs.
            Assert.Matches("Enter a Workshop title![\\s\\S]*The image must be less than 1 MB![\\s\\S]*item 1001 \"Red brick\" uploaded \\[wallpaper\\]" +
                           "[\\s\\S]*interactable=False[\\s\\S]*interactable=True", output);
            var content = Path.Combine(game.DataFolder, "persistent/steam/workshop/1001/content");
            Assert.Equal(Png, File.ReadAllBytes(Path.Combine(content, "brick.png")));
            // Exactly one .bin file, holding the slider scale.
            Assert.Equal(Scale(2, 0.5f), File.ReadAllBytes(Directory.GetFiles(content, "*.bin").Single()));
            // Folder 1001 holds only its content folder.
            Assert.Single(Directory.GetDirectories(Path.GetDirectoryName(content)!, "*", SearchOption.TopDirectoryOnly));
        }

        [Fact]
        public void StartImportsSubscribedItemsAndDropsAnUnsubscribedModel()
        {
            var game = new Game();
            var workshop = Path.Combine(game.DataFolder, "persistent/steam/workshop");
            // Item 1003 gets no .bin, since an empty name skips the write below; its tags are
            // furniture and Floor.
            foreach (var (id, tags, bin) in new[] { (1001, "\"wallpaper\"", "w.bin"), (1002, "\"floor\"", "f.bin"), (1003, "\"furniture\", \"Floor\"", "") })
            {
                Write(workshop + "/" + id, "item.json", System.Text.Encoding.UTF8.GetBytes("{\"title\": \"t\", \"tags\": [" + tags + "]}"));
                Write(workshop + "/" + id + "/content", "icon.png", Png);
                if (bin != "") Write(workshop + "/" + id + "/content", bin, Scale(2, 0.5f));
            }
            // A small OBJ model with one object, four vertices, two faces and a group with one
            // more face.
            Write(workshop + "/1003/content", "chair.obj", System.Text.Encoding.UTF8.GetBytes(
                "o chair\nv 0 0 0\nv 0.005 0 0\nv 0.005 0.009 0\nv 0 0.009 0.005\nf 1 2 3\nf 1 3 4\ng seat\nf 1 2 4\n"));
            Write(workshop, "subscriptions.json", "[1001,1002,1003]"u8.ToArray());
            // A workshop wallpaper is painted on the wall, then the model is placed from View30.
            var output = game.Run("wait 3", "show Canvas/LoadingWorkshopItemsUI", "tree Canvas/WorkshopWallsHolder 2",
                "tree Canvas/WorkshopFloorsHolder 2", "ui click Canvas/MainMenuUI/playButton", "wait 1",
                "ui click Canvas/WorkshopWallsHolder/wallView/MenuItemWall/itemButton", "mouseon Room/Pivot/WallNormal", "frames 2", "click",
                "frames 2", "show Room/Pivot/WallNormal",
                "ui click Canvas/FurnitureHolder/View30/MenuItemFurniture/itemButton", "mouseat 0 0 0", "frames 3", "click", "frames 3",
                "show Room/Pivot/Furniture/1003(Clone)");
            Assert.Contains("text=\"Loading workshop items... 3/3\"", output);
            Assert.Contains("wallView\n    MenuItemWall", output);
            Assert.Contains("floorView\n    MenuItemFloor", output);
            Assert.Matches("Sound: PaintingWallsClip[\\s\\S]*WallNormal: .*\n.*\n  MeshRenderer materials=\\[.*_BaseMap= 8x4\\]", output);
            // Only the text from the last show of the placed model is checked.
            var placed = output.Substring(output.LastIndexOf("1003(Clone): active=True", StringComparison.Ordinal));
            Assert.Contains("FurniturePiece", placed);
            // The imported model has FurniturePiece but not CollisionChecker.
            Assert.DoesNotContain("CollisionChecker", placed);
            var data = Path.Combine(game.DataFolder, "data");
            Assert.True(File.Exists(data + "/Furniture/Workshop/1003/chair.obj"));
            Assert.Contains("1003(Clone): active=True", game.Run("wait 3", "show Room/Pivot/Furniture/1003(Clone)"));
            // Dropping 1003 from the subscriptions and restarting removes its imported folder,
            // while the files of wallpaper 1001 stay.
            Write(workshop, "subscriptions.json", "[1001,1002]"u8.ToArray());
            Assert.Contains("Loading workshop items... 2/2", game.Run("wait 3", "show Canvas/LoadingWorkshopItemsUI"));
            Assert.False(Directory.Exists(data + "/Furniture/Workshop/1003"));
            Assert.True(File.Exists(data + "/Wallpapers/Workshop/1001/icon.png"));
        }
    }
}
