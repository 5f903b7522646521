// Stand-in for UnityEngine.Rendering (Volume, VolumeProfile), UnityEngine.Rendering.Universal (DecalProjector)
// and UnityEngine.VFX (VisualEffect): they keep the values set; a visual effect logs what it is told to play.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class VolumeProfile : ScriptableObject { }

    public class Volume : Behaviour
    {
        private VolumeProfile _profile;
        public float weight { get; set; } = 1;
        public VolumeProfile sharedProfile { get; set; }

        // Like Unity: reading profile gives this volume its own copy of the shared one.
        public VolumeProfile profile
        {
            get
            {
                if (sharedProfile != null && sharedProfile != _profile) sharedProfile = _profile = Instantiate(sharedProfile);
                return _profile;
            }
            set => sharedProfile = _profile = value;
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class DecalProjector : Behaviour
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 pivot { get; set; }
        public Material material { get; set; }
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public bool playing { get; private set; }

        public void Play()
        {
            playing = true;
            Debug.Log($"VFX: {name} play");
        }

        public void Stop()
        {
            playing = false;
            Debug.Log($"VFX: {name} stop");
        }

        public void SetFloat(string n, float v) => _values[n] = v;
        public float GetFloat(string n) => _values.TryGetValue(n, out var v) && v is float f ? f : 0;
        public void SetVector3(string n, Vector3 v) => _values[n] = v;
        public Vector3 GetVector3(string n) => _values.TryGetValue(n, out var v) && v is Vector3 p ? p : Vector3.zero;
    }
}
