// Stand-in for UnityEngine.Rendering (Volume, VolumeProfile), UnityEngine.Rendering.Universal (DecalProjector)
// and UnityEngine.VFX (VisualEffect): they keep the values set; a visual effect logs what it is told to play.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class VolumeProfile : ScriptableObject { }

    public class Volume : Behaviour
    {
        public VolumeProfile sharedProfile { get; set; }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class DecalProjector : Behaviour
    {
        public Vector3 size { get; set; } = Vector3.one;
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
        public void SetVector3(string n, Vector3 v) => _values[n] = v;
    }
}
