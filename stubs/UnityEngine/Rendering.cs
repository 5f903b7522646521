// Stand-in for UnityEngine's rendering objects: Renderer/MeshRenderer/MeshFilter/Mesh, Material (shader properties,
// keywords, texture scale/offset kept in dictionaries), Shader property ids, Texture2D holding real pixels
// (PNG/JPEG via StbImageSharp, PNG out via StbImageWriteSharp), RenderTexture, Sprite and Light. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];
        public bool enabled { get; set; } = true;
        public uint renderingLayerMask { get; set; } = 1;

        public Material sharedMaterial
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set { if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; }
        }

        public Material[] sharedMaterials { get => (Material[])_materials.Clone(); set => _materials = (Material[])(value ?? new Material[0]).Clone(); }

        // Like Unity: the first read hands out copies owned by this renderer and uses them from then on.
        public Material[] materials
        {
            get
            {
                for (var i = 0; i < _materials.Length; i++) _materials[i] = Own(_materials[i]);
                return (Material[])_materials.Clone();
            }
            set => sharedMaterials = value;
        }

        public Material material
        {
            get => _materials.Length == 0 ? null : _materials[0] = Own(_materials[0]);
            set => sharedMaterial = value;
        }

        private Material Own(Material m)
        {
            if (m == null || m.owner == this) return m;
            return new Material(m) { name = m.name + " (Instance)", owner = this };
        }

        public Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.sharedMesh;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds mb = mesh.bounds, b = new Bounds(transform.TransformPoint(mb.min), Vector3.zero);
                for (var i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? mb.min.x : mb.max.x,
                        (i & 2) == 0 ? mb.min.y : mb.max.y, (i & 4) == 0 ? mb.min.z : mb.max.z)));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);

        public Vector3[] vertices
        {
            get => (Vector3[])_vertices.Clone();
            set { _vertices = (Vector3[])value.Clone(); RecalculateBounds(); }
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(_vertices[0], Vector3.zero);
            foreach (var v in _vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();
        private static readonly List<string> Names = new List<string>();

        public static int PropertyToID(string name)
        {
            if (Ids.TryGetValue(name, out var id)) return id;
            Names.Add(name);
            return Ids[name] = Names.Count;
        }
    }

    public class Material : Object
    {
        private static readonly int ColorId = Shader.PropertyToID("_Color");

        private sealed class Props
        {
            public Dictionary<int, Vector4> Vectors = new Dictionary<int, Vector4>();
            public Dictionary<int, float> Floats = new Dictionary<int, float>();
            public Dictionary<int, Texture> Textures = new Dictionary<int, Texture>();
            public Dictionary<int, Vector4> ScaleOffset = new Dictionary<int, Vector4>();
            public HashSet<string> Keywords = new HashSet<string>();
            public Props Copy() => new Props
            {
                Vectors = new Dictionary<int, Vector4>(Vectors), Floats = new Dictionary<int, float>(Floats),
                Textures = new Dictionary<int, Texture>(Textures), ScaleOffset = new Dictionary<int, Vector4>(ScaleOffset),
                Keywords = new HashSet<string>(Keywords)
            };
        }

        private Props _props;
        private Props P => _props ??= new Props();
        internal Renderer owner;

        private Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _props = source.P.Copy();
        }

        public Shader shader { get; set; }

        internal override Object CloneObject()
        {
            var copy = (Material)base.CloneObject();
            copy._props = P.Copy();
            copy.owner = null;
            return copy;
        }

        public Color color { get => GetColor(ColorId); set => SetColor(ColorId, value); }

        public void SetColor(string n, Color c) => SetColor(Shader.PropertyToID(n), c);
        public void SetColor(int id, Color c) => P.Vectors[id] = c;
        public Color GetColor(int id) => P.Vectors.TryGetValue(id, out var v) ? (Color)v : id == ColorId ? Color.white : Color.black;
        public bool HasColor(string n) => P.Vectors.ContainsKey(Shader.PropertyToID(n));

        public void SetVector(string n, Vector4 v) => SetVector(Shader.PropertyToID(n), v);
        public void SetVector(int id, Vector4 v) => P.Vectors[id] = v;
        public Vector4 GetVector(string n) => GetVector(Shader.PropertyToID(n));
        public Vector4 GetVector(int id) => P.Vectors.TryGetValue(id, out var v) ? v : default;

        public void SetFloat(string n, float v) => SetFloat(Shader.PropertyToID(n), v);
        public void SetFloat(int id, float v) => P.Floats[id] = v;
        public void SetTexture(int id, Texture t) => P.Textures[id] = t;
        public Texture GetTexture(string n) => GetTexture(Shader.PropertyToID(n));
        public Texture GetTexture(int id) => P.Textures.TryGetValue(id, out var t) ? t : null;

        private Vector4 ST(int id) => P.ScaleOffset.TryGetValue(id, out var v) ? v : new Vector4(1, 1, 0, 0);
        public void SetTextureScale(int id, Vector2 s) { var v = ST(id); P.ScaleOffset[id] = new Vector4(s.x, s.y, v.z, v.w); }
        public void SetTextureOffset(int id, Vector2 o) { var v = ST(id); P.ScaleOffset[id] = new Vector4(v.x, v.y, o.x, o.y); }

        public void EnableKeyword(string k) => P.Keywords.Add(k);
        public void DisableKeyword(string k) => P.Keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => P.Keywords.Contains(k);
    }

    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        private byte[] _rgba; // rows bottom-up, 4 bytes a pixel

        private Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            Resize(width, height);
        }

        private void Resize(int w, int h)
        {
            width = w;
            height = h;
            _rgba = new byte[w * h * 4];
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img?.Data == null) return false;
            Resize(img.Width, img.Height);
            var row = img.Width * 4;
            for (var y = 0; y < img.Height; y++) Array.Copy(img.Data, (img.Height - 1 - y) * row, _rgba, y * row, row);
            return true;
        }

        public byte[] EncodeToPNG()
        {
            int w = width, h = height, row = w * 4;
            var top = new byte[_rgba.Length];
            for (var y = 0; y < h; y++) Array.Copy(_rgba, (h - 1 - y) * row, top, y * row, row);
            using var ms = new MemoryStream();
            new ImageWriter().WritePng(top, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        public void SetPixel(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            var i = (y * width + x) * 4;
            _rgba[i] = B(c.r); _rgba[i + 1] = B(c.g); _rgba[i + 2] = B(c.b); _rgba[i + 3] = B(c.a);
        }

        private static byte B(float v) => (byte)Mathf.Clamp(Mathf.RoundToInt(v * 255), 0, 255);

        // Nothing is rendered, so the frame read back is blank (opaque black).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (var y = 0; y < (int)source.height; y++)
                for (var x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }

        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public bool Create() => true;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture };
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1;
        public float colorTemperature { get; set; } = 6570;
    }
}
