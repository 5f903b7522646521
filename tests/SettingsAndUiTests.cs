/*
 * Checks the settings tabs, language and theme switching, button tweens and sounds, the shop side
 * menu, tips and the promo by feeding command strings to a Game and searching the returned text.
 * Run puts a three-second wait before each script. Passing the same Game to a second Run is how
 * the tests check that choices come back after a restart. Shown picks the nth `show` block whose
 * header is exactly path + ":", so before-and-after reads of one object stay apart; it throws when
 * fewer blocks exist.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class SettingsAndUiTests
    {
        /// <summary>
        /// DarkColor and LightColor are the two theme tints the theme test compares against.
        /// </summary>
        private const string General = "Canvas/GeneralSettings/", Video = "Canvas/VideoSettings/", Tabs = "Canvas/SettingsTabController/",
            Menu = "Canvas/MainMenuUI/", Tips = "Canvas/TipsManager/", Promo = "Canvas/DreamGardenPromoUI/Promo",
            DarkColor = "RGBA(0.160, 0.170, 0.200, 1.000)", LightColor = "RGBA(0.960, 0.950, 0.930, 1.000)";

        private static string Run(Game game, params string[] commands) => game.Run(new[] { "wait 3" }.Concat(commands).ToArray());

        private static string Run(params string[] commands) => Run(new Game(), commands);

        // The nth `show` block (the object's line and its component lines) of the object at path.
        private static string Shown(string output, string path, int n = 0) =>
            Regex.Split(output, @"\n(?! )").Where(b => b.StartsWith(path + ":")).ElementAt(n);

        [Fact]
        public void SettingsChangedInTheirTabsApplyAndAreRestoredAfterARestart()
        {
            var game = new Game();
            // Every control is changed once. Turning vSync off and stepping the limit back,
            // resolution index 0, the full-screen toggle, both sensitivity sliders, and the tips,
            // tall-object, autosave and measurement options are all set before the restart.
            var first = Run(game, $"ui click {Tabs}Video", $"ui click {Video}vSyncToggle", $"ui click {Video}limitOption/previousLimitButton",
                $"dropdown {Video}resolutionDropdown 0", $"ui click {Video}fullScreenToggle", $"ui click {Tabs}Controls",
                "slider Canvas/ControlsSettings/sensitivitySliderX 1.5", "slider Canvas/ControlsSettings/sensitivitySliderY 0.5",
                $"ui click {Tabs}General", $"ui click {General}tipsToggle", $"ui click {General}hideTallObjectsToggle",
                $"ui click {General}previousAutoSaveOption", $"ui click {General}nextMeasurementsOption");
            // Choosing resolution index 0 is reported as a 1280x720 set in full-screen-window
            // mode.
            Assert.Contains("Screen.SetResolution 1280x720 FullScreenWindow", first);
            // The 3 s start wait plus 28 s puts the restarted session about halfway through the
            // one-minute autosave interval set by the previous option.
            var o = Run(game, "wait 28", "show Canvas/AutoSaveUI/beforeAutoSaveText", $"ui click {Tabs}Video", $"show {Video}vSyncToggle",
                $"show {Video}limitOption", $"show {Video}limitOption/fpsLimitText", $"show {Video}fullScreenToggle", $"show {Video}resolutionDropdown/Label",
                "show Canvas/ControlsSettings/sensitivitySliderX", "show Canvas/ControlsSettings/sensitivitySliderY/Value",
                $"show {General}tipsToggle", $"show {General}hideTallObjectsToggle", $"show {General}autosaveText", $"show {General}measurementsText");
            Assert.Contains("text=\"Game will be saved in 30 seconds\" color=RGBA(1.000, 1.000, 1.000, 1.000)", o);
            Assert.Contains("isOn=False", Shown(o, Video + "vSyncToggle"));
            // The FPS row is visible because vSync was turned off.
            Assert.Contains("active=True/True", Shown(o, Video + "limitOption"));
            // One step back on the limit gives 144.
            Assert.Contains("text=\"144\"", o);
            Assert.Contains("isOn=False", Shown(o, Video + "fullScreenToggle"));
            Assert.Contains("text=\"1280 x 720\"", o);
            Assert.Contains("value=1.5 [", o);
            // The Y slider's value label shows 0.5 with two decimals.
            Assert.Contains("text=\"0.50\"", o);
            Assert.Contains("isOn=False", Shown(o, General + "tipsToggle"));
            Assert.Contains("isOn=False", Shown(o, General + "hideTallObjectsToggle"));
            Assert.Contains("text=\"1 min\"", o);
            Assert.Contains("text=\"Meters\"", o);
            Assert.DoesNotContain("Exception", first + o);
        }

        [Fact]
        public void VSyncHidesTheFpsRowAndResetsTheLimitAndOptionListsStopAtTheirEnds()
        {
            // vSync is turned off, the limit stepped to 144, then vSync turned on again. The
            // language is stepped back from the first entry, autosave stepped forward six times in
            // one string whose lines are the clicks, and measurements stepped back.
            var o = Run($"ui click {Tabs}Video", $"ui click {Video}vSyncToggle", $"ui click {Video}limitOption/previousLimitButton",
                $"show {Video}limitOption/fpsLimitText", $"ui click {Video}vSyncToggle", $"show {Video}limitOption", $"show {Video}limitOption/fpsLimitText",
                $"ui click {Tabs}General", $"ui click {General}previousLanguage", $"show {General}languageText",
                string.Join("\n", Enumerable.Repeat($"ui click {General}nextAutoSaveOption", 6)), $"show {General}autosaveText",
                $"ui click {General}previousMeasurementsOption", $"show {General}measurementsText");
            Assert.Contains("text=\"144\"", Shown(o, Video + "limitOption/fpsLimitText"));
            // Turning vSync back on hides the limit row again.
            Assert.Contains("active=False/False", Shown(o, Video + "limitOption"));
            // The second read shows the limit reset to Unlimited.
            Assert.Contains("text=\"Unlimited\"", Shown(o, Video + "limitOption/fpsLimitText", 1));
            // Stepping back from the first language stays on English.
            Assert.Contains("text=\"English\"", o);
            // Six forward steps stop at the last autosave option, 30 min.
            Assert.Contains("text=\"30 min\"", o);
            // Stepping back from the first measurement option stays on Centimeters.
            Assert.Contains("text=\"Centimeters\"", o);
            Assert.DoesNotContain("error", o);
        }

        [Fact]
        public void TheLanguageSettingRelabelsEveryPanelAndIsRestoredAfterARestart()
        {
            var game = new Game();
            var labels = new[] { $"show {General}languageText", $"show {Menu}playButton/Text", $"show {Tabs}Controls/Text",
                $"show {Tips}cameraTip/Text", "show Canvas/RoomsSelectionManager/Slot1/LastModified", "show Canvas/CustomWeatherLocalization/header",
                "show Canvas/NewsLocalization/demoText" };
            // One step forward gives German and the labels are read. Six more steps give Japanese
            // and the labels are read again. One more step gives the language whose tip labels are
            // read, then one step back returns to Japanese, which is the choice left for the
            // restart. Two frames pass before each read.
            var o = Run(game, new[] { $"ui click {General}nextLanguage", "frames 2" }.Concat(labels)
                .Concat(Enumerable.Repeat($"ui click {General}nextLanguage", 6)).Append("frames 2").Concat(labels)
                .Concat(new[] { $"ui click {General}nextLanguage", "frames 2", "show Canvas/TipsLocalization/interactionUndo",
                    "show Canvas/TipsLocalization/interactionRedo", $"ui click {General}previousLanguage" }).ToArray());
            // The German and Japanese texts come from the two label reads; the Japanese controls
            // label includes a trailing space.
            foreach (var text in new[] { "Deutsch", "Spielen", "Steuerung", "KAMERABEWEGUNG", "Letzte Änderung:", "Benutzerdefiniertes Wetter",
                         "Unterstützen Sie uns, indem Sie unser NEUES SPIEL auf den Wunschzettel setzen!",
                         "日本語", "プレー", "制御 " })
                Assert.Contains($"text=\"{text}\"", o);
            // The Controls tab label resizes to its text: 162 wide in German, 54 in Japanese.
            Assert.Contains("size=(162.00, 100.00)", Shown(o, Tabs + "Controls/Text"));
            Assert.Contains("size=(54.00, 100.00)", Shown(o, Tabs + "Controls/Text", 1));
            Assert.Contains("text=\"aby COFNĄĆ\"", Shown(o, "Canvas/TipsLocalization/interactionUndo"));
            Assert.Contains("text=\"POWTÓRZYĆ\"", Shown(o, "Canvas/TipsLocalization/interactionRedo"));
            // The restart on the same Game keeps Japanese, the language left after the final step
            // back.
            var again = Run(game, labels);
            Assert.Contains("text=\"日本語\"", again);
            Assert.Contains("text=\"プレー\"", again);
        }

        [Fact]
        public void TheThemeButtonSwitchesEveryThemedElementAndTheThemeIsRestored()
        {
            var game = new Game();
            var themed = new[] { $"show {Menu}menuPanel", $"show {Menu}playButton/Text", $"show {Menu}settingsPanel",
                "show Canvas/ThemeSwitchButton/Icon", "show Canvas/ThemeSwitchButton", "show Canvas/LeftUIMenu/buttonsParent/Floors" };
            // The themed elements are read, the theme is switched, and they are read again. The
            // resolution dropdown is then opened to check its list and arrow.
            var o = Run(game, themed.Concat(new[] { "ui click Canvas/ThemeSwitchButton", "wait 1" }).Concat(themed)
                .Concat(new[] { $"ui click {Tabs}Video", $"ui click {Video}resolutionDropdown", $"show {Video}resolutionDropdown/Dropdown List",
                    $"show {Video}resolutionDropdown/Arrow" }).ToArray());
            // The menu panel is light before the switch and dark after.
            Assert.Contains($"Image color={LightColor}", Shown(o, Menu + "menuPanel"));
            Assert.Contains($"Image color={DarkColor}", Shown(o, Menu + "menuPanel", 1));
            Assert.Contains($"TextMeshProUGUI text=\"Play\" color={LightColor}", Shown(o, Menu + "playButton/Text", 1));
            Assert.Contains($"TranslucentImage color={DarkColor}", Shown(o, Menu + "settingsPanel", 1));
            // The icon shows the sun turned 180 degrees before the switch and the moon upright
            // after.
            Assert.Contains("sprite=SunIcon", Shown(o, "Canvas/ThemeSwitchButton/Icon"));
            Assert.Contains("sprite=MoonIcon", Shown(o, "Canvas/ThemeSwitchButton/Icon", 1));
            Assert.Contains("rot=(0.00, 0.00, 180.00)", Shown(o, "Canvas/ThemeSwitchButton"));
            Assert.Contains("rot=(0.00, 0.00, 0.00)", Shown(o, "Canvas/ThemeSwitchButton", 1));
            // The dropdown list opened after the switch uses the dark tint.
            Assert.Contains($"TranslucentImage color={DarkColor}", Shown(o, Video + "resolutionDropdown/Dropdown List"));
            // The open dropdown's arrow shows the up sprite.
            Assert.Contains("sprite=ArrowUp", o);
            // A restart keeps the dark theme, including the left menu's Floors button.
            var again = Run(game, themed);
            Assert.Contains($"Image color={DarkColor}", Shown(again, Menu + "menuPanel"));
            Assert.Contains("rot=(0.00, 0.00, 0.00)", Shown(again, "Canvas/ThemeSwitchButton"));
            Assert.Contains($"Image color={DarkColor}", Shown(again, "Canvas/LeftUIMenu/buttonsParent/Floors"));
        }

        [Fact]
        public void ButtonsTweenAndSoundOnHoverAndClick()
        {
            // Hover and exit on the play button, click the Controls tab with reads two frames and
            // one second later, click next language, and hover a social link.
            var o = Run($"ui hover {Menu}playButton", "wait 0.5", $"show {Menu}playButton", "ui exit", "wait 0.5", $"show {Menu}playButton",
                $"ui click {Tabs}Controls", "frames 2", $"show {Tabs}Controls/Text", "wait 1", $"show {Tabs}Controls", $"show {Tabs}Controls/Text",
                $"ui click {Tabs}General", $"ui click {General}nextLanguage", "frames 2", $"show {General}nextLanguage",
                $"ui hover {Menu}menuPanel/Socials/Discord", "wait 0.5", $"show {Menu}menuPanel/Socials/Discord");
            // The hover sound must appear before the first "wait 0.5" echo, that is, at hover
            // time. IndexOf returning -1 would make Substring throw.
            Assert.Contains("Sound: HoverClip", o.Substring(0, o.IndexOf("> wait 0.5")));
            // Hover grows only the play button's x scale to 1.2; exit returns it to 1.
            Assert.Contains("scale=(1.20, 1.00, 1.00)", Shown(o, Menu + "playButton"));
            Assert.Contains("scale=(1.00, 1.00, 1.00)", Shown(o, Menu + "playButton", 1));
            Assert.Contains("Sound: ClickClip", o.Substring(o.IndexOf($"> ui click {Tabs}Controls")));
            // Two frames after the click, the tab text is squashed to 0.85. A second later the tab
            // is at 1.10 and its text is back to 1 in the highlight blue.
            Assert.Contains("scale=(0.85, 0.85, 0.85)", Shown(o, Tabs + "Controls/Text"));
            Assert.Contains("scale=(1.10, 1.10, 1.10)", Shown(o, Tabs + "Controls"));
            Assert.Contains("scale=(1.00, 1.00, 1.00)", Shown(o, Tabs + "Controls/Text", 1));
            Assert.Contains("color=RGBA(0.350, 0.550, 0.950, 1.000)", Shown(o, Tabs + "Controls/Text", 1));
            // Two frames after its click, the language arrow is at 1.18.
            Assert.Contains("scale=(1.18, 1.18, 1.18)", Shown(o, General + "nextLanguage"));
            Assert.Contains("Sound: ClickClip", o.Substring(o.IndexOf($"> ui click {General}nextLanguage")));
            Assert.Contains("scale=(1.10, 1.10, 1.10)", Shown(o, Menu + "menuPanel/Socials/Discord"));
        }

        [Fact]
        public void TheShopButtonSlidesInTheCategoriesAndEachOpensItsOwnView()
        {
            const string left = "Canvas/LeftUIMenu/", groups = "Canvas/ItemsSelection/groupsParent/";
            // Floors is clicked before the shop is opened, then again after. Wallpapers is then
            // clicked, and the shop button is pressed a second time.
            var o = Run($"ui click {left}buttonsParent/Floors", $"ui click {left}shopButton", "wait 0.5", $"show {left}buttonsParent/Floors",
                $"ui click {left}buttonsParent/Floors", "wait 0.5", $"show {groups}FloorsGroup", $"show {groups}WallpapersGroup", $"show {left}buttonsParent/Floors",
                $"ui click {left}buttonsParent/Wallpapers", "wait 0.5", $"show {groups}FloorsGroup", $"show {groups}WallpapersGroup",
                $"ui click {left}shopButton", "wait 0.5", $"show {groups}WallpapersGroup", $"show {left}buttonsParent/Floors");
            // The output up to the first shop click shows that the earlier Floors click opened
            // nothing.
            Assert.DoesNotContain("FloorsGroup: active=True", o.Substring(0, o.IndexOf($"> ui click {left}shopButton")));
            // Opening the shop slides the category buttons to x 160 and makes them clickable.
            Assert.Contains("anchored=(160.00, 0.00)", Shown(o, left + "buttonsParent/Floors"));
            Assert.Contains("interactable=True", Shown(o, left + "buttonsParent/Floors"));
            // Floors opens its own group while Wallpapers stays closed.
            Assert.Contains("active=True/True", Shown(o, groups + "FloorsGroup"));
            Assert.Contains("active=False/False", Shown(o, groups + "WallpapersGroup"));
            // The chosen Floors button takes the highlight blue.
            Assert.Contains("color=RGBA(0.350, 0.550, 0.950, 1.000)", Shown(o, left + "buttonsParent/Floors", 1));
            // Clicking Wallpapers closes Floors and opens Wallpapers.
            Assert.Contains("active=False/False", Shown(o, groups + "FloorsGroup", 1));
            Assert.Contains("active=True/True", Shown(o, groups + "WallpapersGroup", 1));
            // Pressing the shop again closes the open group and slides the buttons to x -120, no
            // longer clickable.
            Assert.Contains("active=False/False", Shown(o, groups + "WallpapersGroup", 2));
            Assert.Contains("anchored=(-120.00, 0.00)", Shown(o, left + "buttonsParent/Floors", 2));
            Assert.Contains("interactable=False", Shown(o, left + "buttonsParent/Floors", 2));
        }

        [Fact]
        public void TipsShowOnTheirEventsHideAfterTheirTimeAndNotWhileTurnedOff()
        {
            const string furniture = "ui click Canvas/FurnitureHolder/View1/MenuItemFurniture/itemButton";
            // Start play, pick furniture, escape, pick a wallpaper, wait 20 s, turn tips off, then
            // pick furniture again.
            var o = Run($"ui click {Menu}playButton", "wait 1", $"show {Tips}cameraTip", furniture, "wait 1", $"show {Tips}placingTip",
                $"show {Tips}cameraTip", "key Escape", "wait 1", $"show {Tips}cameraTip", $"show {Tips}placingTip",
                "ui click Canvas/WallpapersHolder/wallView/MenuItemWall/itemButton", "wait 1", $"show {Tips}paintTip", "wait 20", $"show {Tips}paintTip",
                $"ui click {General}tipsToggle", "key Escape", furniture, "wait 1", $"show {Tips}placingTip");
            Assert.Contains("active=True/True", Shown(o, Tips + "cameraTip"));
            Assert.Contains("active=True/True", Shown(o, Tips + "placingTip"));
            // While the placing tip shows, the camera tip is hidden; Escape brings the camera tip
            // back and hides the placing tip.
            Assert.Contains("active=False/False", Shown(o, Tips + "cameraTip", 1));
            Assert.Contains("active=True/True", Shown(o, Tips + "cameraTip", 2));
            Assert.Contains("active=False/False", Shown(o, Tips + "placingTip", 1));
            Assert.Contains("active=True/True", Shown(o, Tips + "paintTip"));
            // The paint tip is at full scale when read one second after it appears.
            Assert.Contains("scale=(1.00, 1.00, 1.00)", Shown(o, Tips + "paintTip"));
            // Twenty seconds later the paint tip has hidden itself.
            Assert.Contains("active=False/False", Shown(o, Tips + "paintTip", 1));
            // With tips turned off, picking furniture shows no placing tip.
            Assert.Contains("active=False/False", Shown(o, Tips + "placingTip", 2));
        }

        [Fact]
        public void ThePromoShowsOnceAfterTheFirstRunAndTheStoreButtonAndBannerRespond()
        {
            // released is true once the current UTC time passes a fixed moment, and each
            // expectation below has one value for each side.
            var released = DateTime.UtcNow > new DateTime(2025, 11, 3, 0, 0, 0, DateTimeKind.Utc);
            var game = new Game();
            // The first run reads the new-game text and the promo, hovers and clicks the store
            // button, and hovers then leaves the banner image.
            var first = Run(game, "show Canvas/NewGameText/text", $"show {Promo}", "ui hover Canvas/SteamOverlayButton", "wait 0.5",
                "show Canvas/SteamOverlayButton/Idle", "ui click Canvas/SteamOverlayButton", "ui hover Canvas/DLCHoverImage", "wait 0.5",
                "show Canvas/DLCHoverImage", "ui exit", "wait 0.5", "show Canvas/DLCHoverImage");
            Assert.Contains(released ? "Our new game is OUT NOW!" : "Check out our NEW GAME!", first);
            Assert.Contains(released ? "[log] FirstRun" : "[log] Date", first);
            // The promo stays hidden on the first run.
            Assert.Contains("active=False/False", Shown(first, Promo));
            // Hovering the store button fades its idle image to 0.
            Assert.Contains("alpha=0.00", Shown(first, "Canvas/SteamOverlayButton/Idle"));
            Assert.Contains("Steam overlay: web page https://store.steampowered.com/app/3367600/Dream_Garden/", first);
            // The banner moves to y -55 on hover and back to -75 on exit.
            Assert.Contains("anchored=(0.00, -55.00)", Shown(first, "Canvas/DLCHoverImage"));
            Assert.Contains("anchored=(0.00, -75.00)", Shown(first, "Canvas/DLCHoverImage", 1));
            // The second run reads the promo, clicks its close button and reads it again.
            var second = Run(game, $"show {Promo}", $"ui click {Promo}/closeButton", "wait 0.5", $"show {Promo}");
            Assert.Contains(released ? "active=True/True" : "active=False/False", Shown(second, Promo));
            // When released, block 0 is the open promo and block 1 the closed one; otherwise block
            // 0 is already hidden.
            Assert.Contains("active=False/False", Shown(second, Promo, released ? 1 : 0));
            var third = Run(game, $"show {Promo}");
            // By the third run the promo reports it was already shown, or the date check still
            // holds it back.
            Assert.Contains(released ? "[log] AlreadyShown" : "[log] Date", third);
            Assert.Contains("active=False/False", Shown(third, Promo));
        }
    }
}
