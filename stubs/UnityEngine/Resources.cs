// Stand-in for UnityEngine.Resources and UnityEngine.SceneManagement. Data assets are JSON files under the folder
// "Resources" next to the running assembly (src/Assets/Resources copied to the output); each file's fields fill a new T.
// A field holding an engine object names it: a name the player registered resolves to that object, any other to a
// blank placeholder of the field's type with that name. Scenes are set-ups the player registered by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UnityEngine.AddressableAssets;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Registry = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string), Object> Placeholders = new Dictionary<(Type, string), Object>();
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// The player names the art and prefabs that assets refer to.
        public static void Register(string name, Object obj) => Registry[name] = obj;

        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(Folder, path + ".json");
            if (File.Exists(file)) return LoadFile(file, typeof(T)) as T;
            return Registry.TryGetValue(path, out var o) ? Cast(o, typeof(T)) as T : null;
        }

        public static T[] LoadAll<T>(string folder) where T : Object
        {
            var dir = Path.Combine(Folder, folder);
            if (!Directory.Exists(dir)) return Array.Empty<T>();
            return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => LoadFile(f, typeof(T)) as T).Where(a => a != null).ToArray();
        }

        private static Object LoadFile(string file, Type type)
        {
            file = Path.GetFullPath(file);
            if (Loaded.TryGetValue(file, out var done) && type.IsInstanceOfType(done)) return done;
            var asset = Placeholder(type, Path.GetFileNameWithoutExtension(file));
            Loaded[file] = asset;
            Fill(asset, JObject.Parse(File.ReadAllText(file)));
            return asset;
        }

        /// An engine object named in an asset: registered, another JSON asset of that name, else a placeholder.
        internal static Object Resolve(string name, Type type)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (Registry.TryGetValue(name, out var o) && Cast(o, type) is Object found) return found;
            var file = Path.Combine(Folder, name + ".json");
            if (typeof(ScriptableObject).IsAssignableFrom(type) && File.Exists(file)) return LoadFile(file, type);
            if (Placeholders.TryGetValue((type, name), out var p) && p) return p;
            return Placeholders[(type, name)] = Placeholder(type, name);
        }

        private static Object Cast(Object o, Type type)
        {
            if (!o) return null;
            if (type.IsInstanceOfType(o)) return o;
            if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return o is Component c && type == typeof(GameObject) ? c.gameObject : null;
        }

        private static Object Placeholder(Type type, string name)
        {
            if (type.IsAbstract || type == typeof(Object))
                type = typeof(Object).Assembly.GetTypes().Where(t => type.IsAssignableFrom(t) && !t.IsAbstract && t != typeof(GameObject))
                    .OrderByDescending(t => t.Name.StartsWith(type.Name)).First();
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var building = StandInEngine.BuildingAssets;
                StandInEngine.BuildingAssets = true;
                try
                {
                    var g = new GameObject(name);
                    return type == typeof(GameObject) ? g : g.GetComponent(type) ?? g.AddComponent(type);
                }
                finally
                {
                    StandInEngine.BuildingAssets = building;
                }
            }
            var o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : New(type);
            o.name = name;
            return o;
        }

        private static Object New(Type type)
        {
            foreach (var c in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).OrderBy(c => c.GetParameters().Length))
            {
                try
                {
                    return (Object)c.Invoke(c.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
                }
                catch (TargetInvocationException) { }
            }
            return (Object)RuntimeHelpers.GetUninitializedObject(type);
        }

        private static void Fill(object target, JObject json)
        {
            for (var t = target.GetType(); t != null && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly || f.IsDefined(typeof(SerializeField)))
                        && json.TryGetValue(f.Name, out var token))
                        f.SetValue(target, Convert(token, f.FieldType));
        }

        private static object Convert(JToken token, Type type)
        {
            if (token.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) return Resolve((string)token, type);
            if (typeof(AssetReference).IsAssignableFrom(type)) return Activator.CreateInstance(type, (string)token);
            if (type == typeof(LayerMask))
                return (LayerMask)(token is JArray names ? LayerMask.GetMask(names.Select(n => (string)n).ToArray()) : (int)token);
            if (type.IsEnum) return token.Type == JTokenType.String ? Enum.Parse(type, (string)token, true) : Enum.ToObject(type, (long)token);
            if (type == typeof(Color) && token is JObject c)
                return new Color((float?)c["r"] ?? 0, (float?)c["g"] ?? 0, (float?)c["b"] ?? 0, (float?)c["a"] ?? 1);
            if (type.IsArray)
            {
                var items = token.Select(x => Convert(x, type.GetElementType())).ToArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var x in token) list.Add(Convert(x, type.GetGenericArguments()[0]));
                return list;
            }
            if (token is JObject o && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(Object).Assembly)
            {
                var value = type.IsValueType ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type);
                var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (!type.IsValueType && ctor != null) value = ctor.Invoke(null);
                Fill(value, o);
                return value;
            }
            return token.ToObject(type);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        /// The player's set-up of a scene's objects, run when the scene loads.
        public static void Register(string name, Action setup) => Scenes[name] = setup;

        /// Loads over a few frames (progress 0.3, 0.6, 0.9), then runs the set-up and completes.
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // The mode argument is ignored, so a Single load unloads nothing already in place.
            // Unity's Single mode closes the open scenes first.
            var op = new AsyncOperation();
            var frames = 0;
            Action step = null;
            step = () =>
            {
                if (++frames < 4)
                {
                    op.progress = frames * 0.3f;
                    return;
                }
                StandInEngine.BeforeUpdate -= step;
                try
                {
                    if (Scenes.TryGetValue(name, out var setup)) setup();
                    else Debug.LogError($"Scene '{name}' couldn't be loaded: it is not registered");
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                op.Complete();
            };
            StandInEngine.BeforeUpdate += step;
            return op;
        }
    }
}
