// The start: does the Unity player's part. Sets up the boot scene, registers MainScene, runs the frame loop
// and turns typed commands (one a line on standard input) into input. See README.md for the commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class Program
    {
        /// <summary>
        /// Boots the scenes, steps one frame, then runs one command a line until input ends or a
        /// quit is requested. It always returns 0, whatever errors the commands printed.
        /// </summary>
        public static int Main(string[] args)
        {
            // Invariant culture on every thread keeps printed floats and vectors the same on any
            // machine; under a comma-decimal culture 1.5 would print as "1,5".
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // Every line the game logs is echoed to standard output with "[log] " in front, so it
            // appears between the command echoes that caused it.
            Debug.Logged += line => Console.WriteLine("[log] " + line);
            // CreateDirectory does nothing when the folder already exists, so this is harmless on
            // repeated runs.
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Desktop"));
            Scenes.Boot();
            // One frame runs before the first command is read, so the first command meets a scene
            // that has already stepped once.
            StandInEngine.Frame();
            var commands = new Commands();
            string line;
            // QuitRequested is tested before ReadLine, so no further line is read once a quit is
            // requested; a null from ReadLine means standard input has ended.
            while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with "#" are skipped without an echo.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                // The echo with "> " marks which command the following output belongs to.
                Console.WriteLine("> " + line);
                try
                {
                    commands.Run(line);
                }
                catch (Exception e)
                {
                    // A missing word, a bad number, an unknown key name or a missing object ends
                    // only this command; the script goes on with the next line.
                    Console.WriteLine("error: " + e.Message);
                }
            }
            // Quit is called again even when the quit command already called it, then
            // OnApplicationQuit is broadcast, then "quit" is printed.
            Application.Quit();
            StandInEngine.Broadcast("OnApplicationQuit");
            Console.WriteLine("quit");
            return 0;
        }
    }

    /// <summary>
    /// The first word of a line picks the action. Input commands step at least one frame, so the
    /// game sees each press and release in its own frame.
    /// </summary>
    public class Commands
    {
        public void Run(string line)
        {
            // parts keeps one entry per space-separated word. rest is everything after the verb,
            // so paths keep their inner spaces: "show Canvas/Save Button" gives rest "Canvas/Save
            // Button".
            var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var rest = line.Substring(parts[0].Length).Trim();
            switch (parts[0])
            {
                case "frames": Frames(int.Parse(parts[1])); break;
                // Seconds become frames, rounded up: with a FrameTime of 0.02, "wait 0.05" gives
                // Ceiling(2.5) = 3 frames.
                case "wait": Frames((int)Math.Ceiling(F(parts[1]) / StandInEngine.FrameTime)); break;
                // The press and the release each get a frame of their own, so the game sees both
                // the key going down and the key going up.
                case "key": Input.Press(Key(parts[1])); Frames(1); Input.Release(Key(parts[1])); Frames(1); break;
                case "hold": Input.Press(Key(parts[1])); Frames(1); break;
                case "release": Input.Release(Key(parts[1])); Frames(1); break;
                // Coordinates are screen pixels; mouseat projects a world point and mouseon the
                // centre of an object, both through Camera.main.
                case "mouse": MoveMouse(new Vector2(F(parts[1]), F(parts[2]))); break;
                case "mouseat": MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(F(parts[1]), F(parts[2]), F(parts[3])))); break;
                case "mouseon": MoveMouse(Camera.main.WorldToScreenPoint(Centre(Find(rest)))); break;
                // Mouse0 plus N gives the Nth mouse button, because the mouse KeyCodes are
                // consecutive.
                case "down": Input.Press(KeyCode.Mouse0 + Button(parts)); Frames(1); break;
                case "up": Input.Release(KeyCode.Mouse0 + Button(parts)); Frames(1); break;
                case "click":
                    Input.Press(KeyCode.Mouse0 + Button(parts)); Frames(1);
                    Input.Release(KeyCode.Mouse0 + Button(parts)); Frames(1);
                    break;
                case "scroll": Input.Scroll(F(parts[1])); Frames(1); break;
                // This guarded case must stay above the plain "ui" case, which would otherwise
                // take every "ui" line.
                case "ui" when parts[1] == "drag": Drag(parts.Skip(2).ToArray()); break;
                // The search for the verb starts at index 3, just after "ui ", and the path is the
                // trimmed text after it. "ui click Canvas/Save Button" gives verb "click" and path
                // "Canvas/Save Button"; "ui exit" gives an empty path.
                case "ui": Ui(parts[1], line.Substring(line.IndexOf(parts[1], 3, StringComparison.Ordinal) + parts[1].Length).Trim()); break;
                // The first word after "type" is the object path, so it cannot hold spaces; the
                // text is everything after it, inner spaces kept.
                case "type": Type(parts[1], line.Substring(line.IndexOf(parts[1], StringComparison.Ordinal) + parts[1].Length).Trim()); break;
                case "slider": Find(parts[1]).GetComponent<Slider>().value = F(parts[2]); Frames(1); break;
                // Any word other than "on" turns the toggle off.
                case "toggle": Find(parts[1]).GetComponent<Toggle>().isOn = parts[2] == "on"; Frames(1); break;
                case "dropdown": Find(parts[1]).GetComponent<TMP_Dropdown>().value = int.Parse(parts[2]); Frames(1); break;
                // Queues the answer for the file browser's next dialog: "cancel" queues null,
                // anything else becomes an absolute path taken against the current directory. No
                // frame runs here.
                case "choose": TriLibCore.SFB.StandaloneFileBrowser.QueueAnswer(rest == "cancel" ? null : Path.GetFullPath(rest)); break;
                case "show": Console.WriteLine(Describe(Find(rest))); break;
                // Without a path the tree starts at every root object; the depth defaults to 2.
                case "tree": Tree(parts.Length > 1 ? Find(parts[1]).transform : null, parts.Length > 2 ? int.Parse(parts[2]) : 2); break;
                case "state": Console.WriteLine("state " + GeneralSystems.GameManager.CurrentState); break;
                case "room": Room(); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("unknown command: " + parts[0]); break;
            }
        }

        /// <summary>
        /// Parses with the invariant culture, so "0.5" is always one half; a malformed number
        /// throws, and Main prints the error.
        /// </summary>
        private static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>
        /// The optional second word is the button number; 0 (left) when it is absent.
        /// </summary>
        private static int Button(string[] parts) => parts.Length > 1 ? int.Parse(parts[1]) : 0;

        public static void Frames(int n)
        {
            // Stops early once a quit is requested; zero or a negative count runs no frame.
            for (var i = 0; i < n && !Application.QuitRequested; i++) StandInEngine.Frame();
        }

        /// <summary>
        /// "ctrl", "shift", "alt", "cmd" and "esc" map to the left-hand modifiers and Escape. Any
        /// other name must be a KeyCode name, matched ignoring case ("space" gives Space); an
        /// unknown name throws.
        /// </summary>
        private static KeyCode Key(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "ctrl": return KeyCode.LeftControl;
                case "shift": return KeyCode.LeftShift;
                case "alt": return KeyCode.LeftAlt;
                case "cmd": return KeyCode.LeftCommand;
                case "esc": return KeyCode.Escape;
                default: return Enum.Parse<KeyCode>(name, true);
            }
        }

        private static void MoveMouse(Vector2 p)
        {
            Input.SetMousePosition(p);
            // Ending the pointer hover here means a plain mouse move never keeps a hover that an
            // earlier ui command set up.
            PointerInput.Exit();
            Frames(1);
        }

        public static GameObject Find(string path)
        {
            var g = StandInEngine.Find(path);
            // The exception message names the path, so Main prints "error: no object PATH".
            if (g == null) throw new ArgumentException("no object " + path);
            return g;
        }

        /// <summary>
        /// Prefers the bounds of the first Renderer found on the object or its children, then those
        /// of a Collider, then the bare transform position.
        /// </summary>
        private static Vector3 Centre(GameObject g)
        {
            var r = g.GetComponentInChildren<Renderer>();
            if (r != null) return r.bounds.center;
            var c = g.GetComponentInChildren<Collider>();
            return c != null ? c.bounds.center : g.transform.position;
        }

        private static void Ui(string verb, string path)
        {
            // Only "exit" needs no object; every other verb fails through Find when the path names
            // nothing.
            var g = verb == "exit" ? null : Find(path);
            bool ok;
            switch (verb)
            {
                case "click":
                case "rightclick":
                    // As in Unity: the button is pressed over the object for a frame, released, and the click follows the release.
                    var b = verb == "click" ? PointerEventData.InputButton.Left : PointerEventData.InputButton.Right;
                    // The button is marked held in Input before the pointer-down event, so during
                    // the frame both agree the button is down.
                    Input.Press(KeyCode.Mouse0 + (int)b);
                    ok = PointerInput.Down(g, b);
                    Frames(1);
                    Input.Release(KeyCode.Mouse0 + (int)b);
                    // The click is sent only when the down event reached the object; otherwise
                    // just "not reachable" is printed.
                    if (ok) PointerInput.Click(g, b);
                    break;
                case "hover": ok = PointerInput.Enter(g); break;
                case "exit": PointerInput.Exit(); ok = true; break;
                default: throw new ArgumentException("ui click|rightclick|hover|exit PATH");
            }
            if (!ok) Console.WriteLine("not reachable: " + path);
            // Every ui verb ends with this frame, so a click costs two frames in all.
            Frames(1);
        }

        // The pointer onto the first object, button B (default 0) pressed there and held onto each of the others, a frame each.
        private static void Drag(string[] args)
        {
            // A single digit as the first word is the button: "ui drag 1 A B" drags with button 1
            // from A to B, while "ui drag A B" uses button 0. An object whose name is one digit
            // would be taken as the button.
            var given = args[0].Length == 1 && char.IsDigit(args[0][0]);
            var b = given ? args[0][0] - '0' : 0;
            var paths = args.Skip(given ? 1 : 0).ToList();
            // The pointer enters the first object before the button goes down, as a real pointer
            // would.
            PointerInput.Enter(Find(paths[0]));
            Input.Press(KeyCode.Mouse0 + b);
            for (var i = 0; i < paths.Count; i++)
            {
                // Only the first object gets the pointer-down; each later one gets an enter. The
                // drag runs one frame per path plus the frame after the release.
                var ok = i == 0 ? PointerInput.Down(Find(paths[i]), (PointerEventData.InputButton)b) : PointerInput.Enter(Find(paths[i]));
                if (!ok) Console.WriteLine("not reachable: " + paths[i]);
                Frames(1);
            }
            Input.Release(KeyCode.Mouse0 + b);
            Frames(1);
        }

        private static void Type(string path, string text)
        {
            var field = Find(path).GetComponent<TMP_InputField>();
            // The text is set directly and onEndEdit is then invoked with it, so its listeners run
            // as if the user had finished typing.
            field.text = text;
            field.onEndEdit.Invoke(text);
            Frames(1);
        }

        /// <summary>
        /// The header line gives the path, active state (own/in hierarchy), layer and transform,
        /// plus anchor and size for UI elements. Then one indented line per component other than
        /// the Transform.
        /// </summary>
        public static string Describe(GameObject g)
        {
            var t = g.transform;
            var sb = new StringBuilder();
            sb.Append($"{StandInEngine.PathOf(t)}: active={g.activeSelf}/{g.activeInHierarchy} layer={g.layer}");
            sb.Append($" pos={t.position} rot={t.eulerAngles} scale={t.localScale}");
            if (t is RectTransform rt) sb.Append($" anchored={rt.anchoredPosition} size={rt.sizeDelta}");
            foreach (var c in g.GetComponents<Component>())
            {
                if (c is Transform) continue;
                sb.Append($"\n  {c.GetType().Name}");
                // Renderers and Colliders are not Behaviours, so their enabled flags are checked
                // separately.
                if (c is Behaviour b && !b.enabled || c is Renderer { enabled: false } || c is Collider { enabled: false }) sb.Append(" (disabled)");
                // The first matching case wins, so derived types (input field, dropdown, toggle,
                // slider, Image, text) must stay above Selectable and Graphic.
                switch (c)
                {
                    case TMP_InputField f: sb.Append($" text=\"{f.text}\" interactable={f.interactable}"); break;
                    case TMP_Dropdown d: sb.Append($" value={d.value} options={d.options.Count}"); break;
                    case TMP_Text x: sb.Append($" text=\"{x.text}\" color={x.color}"); break;
                    // The material and its textures are added only when the Image has a material.
                    case Image i: sb.Append($" color={i.color} sprite={i.sprite?.name} fill={i.fillAmount:F2}{(i.material ? " material=" + i.material.name + Textures(i.material) : "")}"); break;
                    case Graphic gr: sb.Append($" color={gr.color}"); break;
                    case Slider s: sb.Append($" value={s.value} [{s.minValue}..{s.maxValue}]"); break;
                    case Toggle tg: sb.Append($" isOn={tg.isOn} interactable={tg.interactable}"); break;
                    case Selectable se: sb.Append($" interactable={se.interactable}"); break;
                    case CanvasGroup cg: sb.Append($" alpha={cg.alpha:F2} blocksRaycasts={cg.blocksRaycasts}"); break;
                    case Renderer r:
                        // An empty material slot prints as "none"; "emission" is added when the
                        // _EMISSION keyword is on.
                        sb.Append($" materials=[{string.Join(", ", r.sharedMaterials.Select(m => m == null ? "none" : $"{m.name} {m.color}{(m.IsKeywordEnabled("_EMISSION") ? " emission" : "")}{Textures(m)}{Window(m)}"))}]");
                        break;
                    case Light l: sb.Append($" intensity={l.intensity:F2} color={l.color} temperature={l.colorTemperature}"); break;
                    case UnityEngine.Rendering.Volume v: sb.Append($" profile={v.sharedProfile?.name}"); break;
                    case ParticleSystem p: sb.Append($" startColor={p.main.startColor.color}"); break;
                    case AudioSource a: sb.Append($" clip={a.clip?.name} volume={a.volume:F2} playing={a.isPlaying}"); break;
                    case UnityEngine.VFX.VisualEffect v: sb.Append($" playing={v.playing}"); break;
                    case UnityEngine.Rendering.Universal.DecalProjector d: sb.Append($" size={d.size}"); break;
                    case Camera cam: sb.Append($" ortho={cam.orthographic} size={cam.orthographicSize:F2} fov={cam.fieldOfView:F1}"); break;
                    case Cinemachine.CinemachineVirtualCamera v: sb.Append($" size={v.m_Lens.OrthographicSize:F2} fov={v.m_Lens.FieldOfView:F2}"); break;
                    case Cinemachine.CinemachineTransposer tr: sb.Append($" offset={tr.m_FollowOffset}"); break;
                    case Collider col: sb.Append($" bounds={col.bounds}"); break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Appends name and size for each of _BaseMap and _RoomTex that is set; it gives an empty
        /// string when neither is.
        /// </summary>
        private static string Textures(Material m) => string.Concat(new[] { "_BaseMap", "_RoomTex" }
            .Select(p => m.GetTexture(p) is Texture t ? $" {p}={t.name} {t.width}x{t.height}" : ""));

        // The first window a wall's shader cuts out (WallWindowShaderController), when there is one.
        private static string Window(Material m) =>
            m.GetVector("_WindowBound0") is var b && b.x + b.y + b.z > 0 ? $" window0={m.GetVector("_WindowPosition0")} bound={b}" : "";

        /// <summary>
        /// Prints the room's counts and bounds, then the x and z of each wall whose BaseWall is
        /// inactive. WallsPos and Walls are read with the same index, so they must list the walls
        /// in the same order.
        /// </summary>
        private static void Room()
        {
            var room = RoomCreation.RoomCreationManager.instance;
            Console.WriteLine($"room walls={room.Walls.Count} outer={room.OuterWalls.Count} inner={room.InnerWalls.Count} " +
                              $"floor={room.FloorTiles.Count} ceiling={room.CeilingTiles.Count} columns={room.ColumnPos.Count} " +
                              $"min={room.roomMinPoint} max={room.roomMaxPoint}");
            var walls = room.Walls;
            Console.WriteLine("hidden walls:" + string.Concat(room.WallsPos.Where((p, i) => !walls[i].GetComponent<RoomCreation.Walls.BaseWall>().IsActive)
                .Select(p => $" ({p.x:F2}, {p.z:F2})")));
        }

        private static void Tree(Transform t, int depth)
        {
            if (t == null)
            {
                // With no start object, each root gets its own tree at level 0.
                foreach (var root in StandInEngine.RootObjects) Tree(root.transform, depth, 0);
                return;
            }
            Tree(t, depth, 0);
        }

        private static void Tree(Transform t, int depth, int level)
        {
            // Two spaces of indent per level. "(inactive)" reflects only the object's own flag,
            // not its parents'.
            Console.WriteLine($"{new string(' ', level * 2)}{t.name}{(t.gameObject.activeSelf ? "" : " (inactive)")}");
            // Children are printed only while the level is below depth: depth 0 prints the node
            // alone, depth 2 also its children and grandchildren.
            if (level >= depth) return;
            for (var i = 0; i < t.childCount; i++) Tree(t.GetChild(i), depth, level + 1);
        }
    }
}
