// Stand-in for UnityEngine's audio (AudioSource, AudioClip), Animator/AnimationClip and ParticleSystem: they keep
// the values set and log what they are told to play ("Sound: <clip>" for every sound an AudioSource plays).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private float _endTime;
        private bool _clipPlaying;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => isActiveAndEnabled && (_clipPlaying && loop || Time.time < _endTime);

        public void Play()
        {
            if (clip == null) return;
            _clipPlaying = true;
            Begin(clip);
        }

        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            // volumeScale is ignored here, unlike Unity, which scales the one-shot's volume by it.
            if (c != null) Begin(c);
        }

        private void Begin(AudioClip c)
        {
            _endTime = Mathf.Max(_endTime, Time.time + c.length / Mathf.Max(Mathf.Abs(pitch), 0.01f));
            Debug.Log("Sound: " + c.name);
        }

        public void Stop() { _clipPlaying = false; _endTime = 0; }

        private void OnEnable() { if (playOnAwake) Play(); }
        private void OnDisable() => Stop();
    }

    public class AnimationClip : Object { }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Only logs the request, while Unity's Animator.Play switches to the named state.
        /// </summary>
        public void Play(string stateName)
        {
            Debug.Log($"Animator: {name} play {stateName}");
        }
    }

    public class ParticleSystem : Component
    {
        private Color _startColor = Color.white;
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public MinMaxGradient startColor { get => _ps._startColor; set => _ps._startColor = value.color; }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient(c);
        }
    }
}
