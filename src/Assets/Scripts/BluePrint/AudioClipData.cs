/*
 * Asset holding one audio clip with its type and the volume and pitch ranges to use for it; the
 * CreateAssetMenu attribute lets it be created from the editor's Create menu.
 */
using UnityEngine;

namespace Audio
{
    [CreateAssetMenu]
    public class AudioClipData : ScriptableObject
    {
        public AudioClipType type;
        public AudioClip clip;
        public float minVolume, maxVolume;
        public float minPitch, maxPitch;
    }
}
