// Stand-in for TriLib (TriLibCore): the file dialog answers with the path the player queued; model loading reads a
// Wavefront OBJ file (and the colours of its MTL library) into a GameObject hierarchy, calling back on the next frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TriLibCore.Interfaces;
using UnityEngine;

namespace TriLibCore.Interfaces
{
    public interface IContextualizedError { }
}

namespace TriLibCore
{
    public class AssetLoaderOptions
    {
        public bool ReadEnabled;
    }

    public class AssetLoaderContext
    {
        public GameObject RootGameObject;
    }

    internal class ContextualizedError : Exception, IContextualizedError
    {
        public ContextualizedError(string message, Exception inner) : base(message, inner) { }
        public override string ToString() => $"{Message}: {InnerException?.Message}";
    }

    public static class AssetLoader
    {
        private static readonly List<Action> Pending = new List<Action>();

        static AssetLoader()
        {
            StandInEngine.BeforeUpdate += () =>
            {
                var now = Pending.ToList();
                Pending.Clear();
                now.ForEach(a => a());
            };
        }

        /// <summary>
        /// The arguments are ignored, and the options carry none of TriLib's defaults.
        /// </summary>
        public static AssetLoaderOptions CreateDefaultLoaderOptions(bool generateAssets = false, bool supressWarning = false) => new AssetLoaderOptions();

        /// <summary>
        /// Only .obj files load. Other formats that TriLib imports reach onError here, and
        /// assetLoaderOptions, customContextData, haltTask and isZipFile are ignored.
        /// </summary>
        public static AssetLoaderContext LoadModelFromFile(string path, Action<AssetLoaderContext> onLoad = null,
            Action<AssetLoaderContext> onMaterialsLoad = null, Action<AssetLoaderContext, float> onProgress = null,
            Action<IContextualizedError> onError = null, GameObject wrapperGameObject = null, AssetLoaderOptions assetLoaderOptions = null,
            object customContextData = null, bool haltTask = false, Action<AssetLoaderContext> onPreloadComplete = null, bool isZipFile = false)
        {
            var context = new AssetLoaderContext();
            Pending.Add(() =>
            {
                try
                {
                    if (!string.Equals(Path.GetExtension(path), ".obj", StringComparison.OrdinalIgnoreCase))
                        throw new NotSupportedException("unsupported model format " + Path.GetExtension(path));
                    context.RootGameObject = ObjReader.Read(path);
                }
                catch (Exception e)
                {
                    onError?.Invoke(new ContextualizedError("Could not load model " + path, e));
                    return;
                }
                if (wrapperGameObject != null) context.RootGameObject.transform.SetParent(wrapperGameObject.transform, false);
                onPreloadComplete?.Invoke(context);
                // Progress is only ever reported as 0.5 and then 1, rather than following the
                // load.
                onProgress?.Invoke(context, 0.5f);
                onLoad?.Invoke(context);
                onProgress?.Invoke(context, 1f);
                onMaterialsLoad?.Invoke(context);
            });
            return context;
        }
    }

    /// Reads OBJ: root (file name) / model node holding the whole mesh (a material per `usemtl`) / a child per `o`/`g` group.
    internal static class ObjReader
    {
        private struct Face { public string Group, Material; public int[] V; }

        public static GameObject Read(string path)
        {
            var positions = new List<Vector3>();
            var faces = new List<Face>();
            var materials = new Dictionary<string, Material>();
            string group = null, material = "Default";
            foreach (var line in File.ReadLines(path))
            {
                var p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length == 0) continue;
                var rest = string.Join(" ", p.Skip(1));
                switch (p[0])
                {
                    case "v":
                        positions.Add(new Vector3(-Num(p, 1), Num(p, 2), Num(p, 3)));
                        break;
                    case "o":
                    case "g":
                        group = rest.Length > 0 ? rest : null;
                        break;
                    case "usemtl":
                        material = rest.Length > 0 ? rest : "Default";
                        break;
                    case "mtllib":
                        ReadMtl(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), rest), materials);
                        break;
                    case "f":
                        faces.Add(new Face { Group = group, Material = material, V = p.Skip(1).Select(c => Index(c, positions.Count)).ToArray() });
                        break;
                }
            }
            if (faces.Count == 0) throw new InvalidDataException("no faces in " + path);
            var name = Path.GetFileNameWithoutExtension(path);
            var root = new GameObject(name);
            var model = Node(name, faces, positions, materials);
            model.transform.SetParent(root.transform, false);
            foreach (var g in faces.Select(f => f.Group).Where(g => g != null).Distinct())
                Node(g, faces.Where(f => f.Group == g).ToList(), positions, materials).transform.SetParent(model.transform, false);
            return root;
        }

        private static float Num(string[] p, int i) => i < p.Length ? float.Parse(p[i], CultureInfo.InvariantCulture) : 0;

        private static int Index(string corner, int count)
        {
            var i = int.Parse(corner.Split('/')[0], CultureInfo.InvariantCulture);
            i = i < 0 ? count + i : i - 1;
            if (i < 0 || i >= count) throw new InvalidDataException("face refers to a missing vertex: " + corner);
            return i;
        }

        private static GameObject Node(string name, List<Face> faces, List<Vector3> positions, Dictionary<string, Material> materials)
        {
            // The mesh gets only the distinct vertex positions, with no triangles, normals or UVs,
            // unlike the meshes TriLib imports.
            var mesh = new Mesh { name = name, vertices = faces.SelectMany(f => f.V).Distinct().Select(v => positions[v]).ToArray() };
            var go = new GameObject(name);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterials = faces.Select(f => f.Material).Distinct().Select(n => GetMaterial(materials, n)).ToArray();
            return go;
        }

        private static Material GetMaterial(Dictionary<string, Material> materials, string name) =>
            materials.TryGetValue(name, out var m) ? m : materials[name] = new Material((Shader)null) { name = name, color = Color.white };

        private static void ReadMtl(string file, Dictionary<string, Material> materials)
        {
            if (!File.Exists(file)) return;
            Material current = null;
            foreach (var line in File.ReadLines(file))
            {
                var p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length < 2) continue;
                if (p[0] == "newmtl") current = GetMaterial(materials, string.Join(" ", p.Skip(1)));
                else if (current == null) continue;
                else if (p[0] == "Kd") current.color = new Color(Num(p, 1), Num(p, 2), Num(p, 3), current.color.a);
                else if (p[0] == "d" || p[0] == "Tr")
                {
                    var c = current.color;
                    c.a = p[0] == "d" ? Num(p, 1) : 1 - Num(p, 1);
                    current.color = c;
                }
            }
        }
    }
}

namespace TriLibCore.SFB
{
    public struct ExtensionFilter
    {
        /// <summary>
        /// The name and extensions are dropped, unlike the real struct, which keeps them, so
        /// nothing filters the files offered.
        /// </summary>
        public ExtensionFilter(string filterName, params string[] filterExtensions) { }
    }

    public class ItemWithStream
    {
        public string Name { get; set; }
    }

    public static class StandaloneFileBrowser
    {
        private static readonly Queue<string> Answers = new Queue<string>();

        /// The player's `choose` command: the path the next file dialog answers with (null or empty: cancelled).
        public static void QueueAnswer(string path) => Answers.Enqueue(path);

        /// <summary>
        /// No dialog is shown. The title only feeds the log, and the directory, filters and
        /// multiselect are ignored; a cancel gives one item with an empty name.
        /// </summary>
        public static void OpenFilePanelAsync(string title, string directory, ExtensionFilter[] extensions, bool multiselect,
            Action<IList<ItemWithStream>> cb)
        {
            var path = Answers.Count > 0 ? Answers.Dequeue() ?? "" : "";
            Debug.Log($"File dialog \"{title}\": {(path.Length > 0 ? path : "cancelled")}");
            cb?.Invoke(new List<ItemWithStream> { new ItemWithStream { Name = path } });
        }
    }
}
