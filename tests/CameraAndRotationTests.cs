/*
 * End-to-end checks of camera pan, zoom, orbit and mode switching and of room turning, each run as
 * one Game fed text commands and judged on its transcript. Run leaves the main menu and puts the
 * mouse at 960,540 before the test's commands; tests that need the menu still open build their
 * list by hand. Shown splits the transcript at lines that don't start with a space, so indented
 * lines stay with their block. It keeps only blocks starting with "path:", which stops Vcam from
 * matching Vcam/Body, and parses "pos=(1.00, 2.00, 3.00)" as [1, 2, 3].
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class CameraAndRotationTests
    {
        private const string Ortho = "Cameras/CameraControllerOrthographic", Persp = "Cameras/CameraControllerPerspective",
            Vcam = "Cameras/VirtualCameraOrthographic", Pivot = "Room/Pivot", Play = "ui click Canvas/MainMenuUI/playButton";

        private static string Run(params string[] commands) =>
            new Game().Run(new[] { "wait 2", Play, "wait 1", "mouse 960 540" }.Concat(commands).ToArray());

        // The numbers after `field=` in each `show path` block, in order.
        private static float[][] Shown(string output, string path, string field) =>
            Regex.Split(output, @"\n(?! )").Where(b => b.StartsWith(path + ":"))
                .Select(b => Regex.Match(b, @"\b" + field + @"=\(?([-\d., ]+)").Groups[1].Value.Split(',')
                    .Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray()).ToArray();

        /// <summary>
        /// Takes yaw, the second rot number, rounds it and reduces it mod 360, so 359.6 gives 0 and
        /// 90.4 gives 90. C#'s % keeps the sign, so a printed -90 would stay -90.
        /// </summary>
        private static int[] Angles(string output) => Shown(output, Pivot, "rot").Select(r => (int)Math.Round(r[1]) % 360).ToArray();

        /// <summary>
        /// The tolerance is ±0.02; below, 31 * 5 / 30f = 5.167 is the pan after holding a key for
        /// one second and 16 * 5 / 30f = 2.667 after half a second.
        /// </summary>
        private static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.02f, expected + 0.02f);

        [Fact]
        public void KeysScrollDragAndCMoveZoomOrbitAndCentreTheCameraAndTheButtonSwitchesMode()
        {
            // Pans with W for a second and D for half a second, zooms twice, drags with button 1
            // and recentres with C, then switches to perspective, zooms and rebuilds the room 2 by
            // 6.
            var o = Run($"show {Ortho}", "hold W", "wait 1", "release W", "hold D", "wait 0.5", "release D", $"show {Ortho}",
                "scroll 1", "scroll 1", "wait 1", $"show {Vcam}", "down 1", "mouse 960 500", "mouse 960 420", "up 1",
                $"show {Vcam}/Body", "show Cameras/CameraOrthographic", "key C", "wait 1", $"show {Ortho}", $"show {Vcam}", $"show {Vcam}/Body",
                "ui click Canvas/modeSwitchButton", "mouse 960 540", "scroll 1", "wait 1",
                "show Cameras/CameraOrthographic", "show Cameras/CameraPerspective", $"show {Persp}", "key Tab",
                "ui click Canvas/BlueprintUI/deleteAllButton", "ui click Canvas/BlueprintUI/confirmationPanel/yesButton", "wait 1",
                "ui drag " + string.Join(" ", Player.Scenes.RoomLoop(5, 1, 2, 6).Select(p => $"Canvas/BlueprintUI/LineDrawer/Grid/Point_{p.Item1}_{p.Item2}")),
                "key Tab", "wait 1", "show Cameras/CameraPerspective");
            var pos = Shown(o, Ortho, "pos");
            Near(pos[0][2] + 31 * 5 / 30f, pos[1][2]);
            Near(pos[0][0] + 16 * 5 / 30f, pos[1][0]);
            Assert.Equal(pos[0], pos[2]);
            // Two scrolls read 2.2 and C restores 2.5; the drag sets the body offset's z to -0.01,
            // and C puts back -10.
            Assert.Equal(new[] { 2.2f, 2.5f }, Shown(o, Vcam, "size").Select(s => s[0]));
            Assert.Equal(new[] { new[] { 0, 5.8f, -0.01f }, new[] { 0, 5.8f, -10f } }, Shown(o, Vcam + "/Body", "offset"));
            Assert.Equal(90, Shown(o, "Cameras/CameraOrthographic", "rot")[0][0]);
            Assert.Contains("Cameras/CameraOrthographic: active=False/False", o);
            Assert.Contains("Cameras/CameraPerspective: active=True/True", o);
            // The perspective field of view reads 23.5 after the switch and scroll, and 30 once
            // the 2 by 6 room is built.
            Assert.Contains("Camera ortho=False size=10.00 fov=23.5", o);
            Assert.Equal(pos[2], Shown(o, Persp, "pos")[0]);
            Assert.Contains("Camera ortho=False size=10.00 fov=30.0", o);
        }

        [Fact]
        public void QAndETurnTheRoomByNinetyDragTurnsItFreelyCResetsAndTheOpenMenuTurnsItEveryTwentySeconds()
        {
            // Starts on the open menu, where 20 seconds turn the pivot about 90 degrees. After
            // Play, Q, E, E, a 60-pixel leftward drag and C give 0, 90, 0, 270, 330 and 0; Skip(2)
            // drops the two menu readings.
            var o = new Game().Run("wait 2", $"show {Pivot}", "wait 20", $"show {Pivot}", Play, "wait 1", "mouse 960 540", $"show {Pivot}",
                "key Q", "wait 0.5", $"show {Pivot}", "key E", "wait 0.5", $"show {Pivot}", "key E", "wait 0.5", $"show {Pivot}",
                "down 1", "mouse 900 540", "up 1", $"show {Pivot}", "key C", $"show {Pivot}");
            var turned = Shown(o, Pivot, "rot").Select(r => r[1]).ToArray();
            Assert.InRange(turned[1] - turned[0], 88, 92);
            Assert.Equal(new[] { 0, 90, 0, 270, 330, 0 }, Angles(o).Skip(2));
        }

        [Fact]
        public void EachTurnHidesTheWallsOfItsOwnAngle()
        {
            const string wall = "Room/Pivot/WallNormal";
            // The wall's layer after turning to 90 must differ from its layer after the two E
            // presses, which end at 270.
            var o = Run("key Q", "wait 1", $"show {wall}", "key E", "wait 0.5", "key E", "wait 1", $"show {wall}");
            var layers = Shown(o, wall, "layer");
            Assert.NotEqual(layers[0][0], layers[1][0]);
        }

        [Fact]
        public void CameraIgnoresInputWithTheMenuOpenWithCtrlOrAltAndOverUi()
        {
            // On the menu, with ctrl held and while hovering a button, W and scroll must leave
            // position and zoom alone. In perspective, alt blocks W too, and a plain W then pans
            // 2.667.
            var o = new Game().Run("wait 2", $"show {Ortho}", "hold W", "scroll 1", "wait 0.5", "release W", $"show {Ortho}", $"show {Vcam}",
                Play, "wait 1", "mouse 960 540", $"show {Ortho}", "hold ctrl", "hold W", "wait 0.5", "release W", "release ctrl",
                "ui hover Canvas/modeSwitchButton", "hold W", "scroll 1", "wait 0.5", "release W", $"show {Ortho}", $"show {Vcam}",
                "ui click Canvas/modeSwitchButton", "mouse 960 540", "hold alt", "hold W", "wait 0.5", "release W", "release alt",
                $"show {Persp}", "hold W", "wait 0.5", "release W", $"show {Persp}");
            var pos = Shown(o, Ortho, "pos");
            Assert.Equal(pos[0], pos[1]);
            Assert.Equal(pos[2], pos[3]);
            Assert.Equal(new[] { 2.5f, 2.5f }, Shown(o, Vcam, "size").Select(s => s[0]));
            var persp = Shown(o, Persp, "pos");
            Assert.Equal(pos[3], persp[0]);
            Near(persp[0][2] + 16 * 5 / 30f, persp[1][2]);
        }

        [Fact]
        public void PanStaysWithinFourUnitsOfTheRoomAndZoomWithinItsLimits()
        {
            var o = Run("room", "hold A", "hold S", "wait 10", "release A", "release S", $"show {Ortho}", "hold W", "hold D", "wait 10",
                "release W", "release D", $"show {Ortho}", string.Join("\n", Enumerable.Repeat("scroll 1", 20)), "wait 1", $"show {Vcam}",
                string.Join("\n", Enumerable.Repeat("scroll -1", 20)), "wait 1", $"show {Vcam}");
            // The first min/max pair in the room listing gives [minX, minZ, maxX, maxZ], with
            // Skip(1) dropping the whole match. Ten seconds of A+S, then of W+D, stop the camera 4
            // units past each corner.
            var room = Regex.Match(o, @"min=\(([-\d.]+), ([-\d.]+)\) max=\(([-\d.]+), ([-\d.]+)\)").Groups.Values.Skip(1)
                .Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();
            var pos = Shown(o, Ortho, "pos");
            Near(room[0] - 4, pos[0][0]);
            Near(room[1] - 4, pos[0][2]);
            Near(room[2] + 4, pos[1][0]);
            Near(room[3] + 4, pos[1][2]);
            Assert.Equal(new[] { 0.5f, 2.5f }, Shown(o, Vcam, "size").Select(s => s[0]));
        }

        [Fact]
        public void TurningBlocksStateChangesAndFurtherTurnsAndBlueprintResetsTheRoomAndShowsItsCamera()
        {
            // Q then Tab leaves the state at Placing, and the second Q, sent before any wait, is
            // ignored, so the pivot reads 90, not 180. The blueprint resets it to 0, and a drag
            // there does not turn it.
            var o = Run("key Q", "key Tab", "state", "key Q", "wait 0.5", $"show {Pivot}", "key Tab", "state", "down 1", "mouse 900 540", "up 1",
                $"show {Pivot}", "show Cameras/BlueprintCamera", "key Tab", "state", "show Cameras/BlueprintCamera");
            Assert.Equal(new[] { "Placing", "BluePrint", "Placing" }, Regex.Matches(o, @"state (\w+)").Select(m => m.Groups[1].Value));
            Assert.Equal(new[] { 90, 0 }, Angles(o));
            Assert.Contains("Cameras/BlueprintCamera: active=True/True", o);
            Assert.Contains("Cameras/BlueprintCamera: active=False/False", o);
        }

        [Fact]
        public void SensitivitySlidersScalePanAndDragTurns()
        {
            // X sensitivity 2 doubles the D pan (2 × 2.667) and turns a 60-pixel drag 120 degrees
            // instead of 60; Y sensitivity 0.5 halves the W pan.
            var o = Run("slider Canvas/ControlsSettings/sensitivitySliderX 2", "slider Canvas/ControlsSettings/sensitivitySliderY 0.5",
                $"show {Ortho}", "hold W", "wait 0.5", "release W", "hold D", "wait 0.5", "release D", $"show {Ortho}",
                "down 1", "mouse 900 540", "up 1", $"show {Pivot}");
            var pos = Shown(o, Ortho, "pos");
            Near(pos[0][0] + 16 * 5 / 30f * 2, pos[1][0]);
            Near(pos[0][2] + 16 * 5 / 30f * 0.5f, pos[1][2]);
            Assert.Equal(new[] { 120 }, Angles(o));
        }

        [Fact]
        public void OpeningTheMenuOffsetsTheCameraAndTurnsTheRoomClosingStopsAndResets()
        {
            // Escape opens the menu: the camera moves by -0.7 on x and z, and the pivot turns 20
            // to 35 degrees in six seconds. After Play the camera is back where it started and the
            // pivot stays at 0. The hidden walls listed 72 seconds into the menu match those from
            // before it opened.
            var o = Run("room", $"show {Ortho}", "key Escape", "wait 1", $"show {Ortho}", "wait 5", $"show {Pivot}", "wait 66", "room", Play, "wait 1",
                "mouse 960 540", $"show {Ortho}", $"show {Pivot}", "wait 5", $"show {Pivot}");
            var pos = Shown(o, Ortho, "pos");
            Near(pos[0][0] - 0.7f, pos[1][0]);
            Near(pos[0][2] - 0.7f, pos[1][2]);
            Assert.Equal(pos[0], pos[2]);
            var angles = Angles(o);
            Assert.InRange(angles[0], 20, 35);
            Assert.Equal(new[] { 0, 0 }, angles.Skip(1));
            var hidden = Regex.Matches(o, "hidden walls: (.*)").Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(hidden[0], hidden[1]);
        }
    }
}
