// Stand-ins for UnityEngine's Input, Debug, Application, Screen, QualitySettings, Cursor, PlayerPrefs,
// JsonUtility, LayerMask and the inspector attributes. Input is what the player sets for the frame;
// the data paths come from settings (MDS_DATA_PATH, MDS_PERSISTENT_PATH), PlayerPrefs keep a JSON file there.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T,
        U, V, W, X, Y, Z, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        LeftCommand, RightCommand, Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        private static Vector3 _lastMouse;
        private static bool _mouseMoved;

        public static Vector3 mousePosition { get; private set; } = new Vector3(960, 540, 0);
        public static Vector2 mouseScrollDelta { get; private set; }

        public static bool GetKey(KeyCode k) => Held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => Down.Contains(k);
        public static bool GetMouseButton(int b) => Held.Contains(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => Down.Contains(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => Up.Contains(KeyCode.Mouse0 + b);
        /// <summary>
        /// An axis that was never set reads 0 here, unlike Unity, which throws an ArgumentException
        /// for an axis missing from its input settings.
        /// </summary>
        public static float GetAxis(string axis) => Axes.TryGetValue(axis, out var v) ? v : 0;

        // ---- set by the player ----
        public static void Press(KeyCode k) { if (Held.Add(k)) Down.Add(k); }
        public static void Release(KeyCode k) { if (Held.Remove(k)) Up.Add(k); }
        public static void SetMousePosition(Vector2 p) { mousePosition = new Vector3(p.x, p.y, 0); _mouseMoved = true; }
        public static void Scroll(float delta) => mouseScrollDelta = new Vector2(0, delta);

        internal static void BeginFrame()
        {
            var d = mousePosition - _lastMouse;
            if (_mouseMoved)
            {
                Axes["Mouse X"] = d.x * 0.1f;
                Axes["Mouse Y"] = d.y * 0.1f;
            }
            _lastMouse = mousePosition;
        }

        internal static void EndFrame()
        {
            Down.Clear();
            Up.Clear();
            mouseScrollDelta = Vector2.zero;
            if (_mouseMoved) { Axes["Mouse X"] = 0; Axes["Mouse Y"] = 0; }
            _mouseMoved = false;
        }
    }

    public static class Debug
    {
        /// Every line the game logs also goes here (the player prints it).
        public static event Action<string> Logged;

        public static void Log(object message) => Write(message?.ToString());
        /// <summary>
        /// Warnings, errors and exceptions differ here only by a text prefix, while Unity logs each
        /// under its own log type.
        /// </summary>
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception e) => Write("Exception: " + e);

        private static void Write(string line)
        {
            if (Logged != null) Logged(line);
            else Console.WriteLine(line);
        }
    }

    public static class Application
    {
        public static string persistentDataPath => Folder("MDS_PERSISTENT_PATH", "persistent");
        public static string dataPath => Folder("MDS_DATA_PATH", "data");
        public static int targetFrameRate { get; set; } = -1;
        public static bool QuitRequested { get; private set; }
        public static event Action quitting;

        private static string Folder(string variable, string fallback)
        {
            var path = Environment.GetEnvironmentVariable(variable);
            if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.CurrentDirectory, "gamedata", fallback);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Nothing exits here: the call only sets QuitRequested, logs and raises quitting, once,
        /// whereas Unity's player shuts down.
        /// </summary>
        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            Debug.Log("Application.Quit");
            quitting?.Invoke();
        }
    }

    public struct Resolution
    {
        public int width, height;
        public int refreshRate;
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    // Like the Unity player, keeps the chosen resolution and full-screen mode in PlayerPrefs for the next start.
    public static class Screen
    {
        private const string Width = "Screenmanager Resolution Width", Height = "Screenmanager Resolution Height", Mode = "Screenmanager Fullscreen mode";
        public static int width { get; private set; } = PlayerPrefs.GetInt(Width, 1920);
        public static int height { get; private set; } = PlayerPrefs.GetInt(Height, 1080);
        public static bool fullScreen { get => fullScreenMode != FullScreenMode.Windowed; set => fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }

        public static FullScreenMode fullScreenMode
        {
            get => (FullScreenMode)PlayerPrefs.GetInt(Mode, (int)FullScreenMode.FullScreenWindow);
            set => PlayerPrefs.SetInt(Mode, (int)value);
        }

        /// <summary>
        /// This stub always returns the same three 60 Hz modes, unlike Unity, which lists the modes
        /// the monitor supports.
        /// </summary>
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };

        public static void SetResolution(int w, int h, FullScreenMode mode)
        {
            PlayerPrefs.SetInt(Width, width = w);
            PlayerPrefs.SetInt(Height, height = h);
            fullScreenMode = mode;
            Debug.Log($"Screen.SetResolution {w}x{h} {mode}");
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;
        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, object> Values =>
            _values ??= File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                : new Dictionary<string, object>();
        public static int GetInt(string key, int fallback = 0) => Values.TryGetValue(key, out var v) ? Convert.ToInt32(v) : fallback;
        /// <summary>
        /// Each SetInt rewrites the JSON file at once here, while Unity keeps changes in memory
        /// until PlayerPrefs.Save or a normal quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
    }

    public static class JsonUtility
    {
        private static class Serialization
        {
            public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
                { ContractResolver = new UnityFieldsResolver() };
        }

        /// Unity's rule: public fields and [SerializeField] private fields, no properties.
        private class UnityFieldsResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type type)
            {
                var list = new List<System.Reflection.MemberInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                                                  System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                        if (f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                return list;
            }

            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        public static string ToJson(object obj, bool pretty) =>
            JsonConvert.SerializeObject(obj, pretty ? Formatting.Indented : Formatting.None, Serialization.Settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Serialization.Settings);
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, whereas Unity reads them from the project's tag
        /// and layer settings.
        /// </summary>
        private static readonly string[] Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "Furniture", "Floor", "WallSurface",
            "Ceiling", "AditionalSurface", "Ground", "Selected", "Blueprint", "Column", "Window", "Door", "Decal", "Pet",
            "Walls", "", "MirrorOnly", "Hidden", "", "", "", "", "", "", "", "", ""
        };

        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        public static int NameToLayer(string name) => Array.IndexOf(Names, name);

        public static int GetMask(params string[] names)
        {
            var mask = 0;
            foreach (var n in names)
            {
                var l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeReference : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string old) { } }
}
