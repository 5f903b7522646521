/*
 * Plays sound effects by type, with volume and pitch picked at random inside ranges that Storage
 * holds for each type. Awake gives every AudioClipType its own AudioSource and adds one shared
 * source for one-shots. PlaySound reuses the type's own source, so a new call for a type restarts
 * that type's sound. PlayOneShotSound layers clips on the shared source, so calls can overlap.
 * Every volume is scaled by EffectsVolume.
 */
using System.Collections.Generic;
using GeneralSystems;
using UnityEngine;

namespace Audio
{
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager instance;

        private readonly Dictionary<AudioClipType, AudioSource> _sources = new();
        private AudioSource _oneShotSource;
        private float _effectsVolume = 1f;

        public float EffectsVolume
        {
            get => _effectsVolume;
            // Kept within 0 to 1: 1.5 is stored as 1 and -0.2 as 0.
            set => _effectsVolume = Mathf.Clamp01(value);
        }

        private void Awake()
        {
            instance = this;
            _oneShotSource = gameObject.AddComponent<AudioSource>();

            // One source per enum value lets each type play and restart on its own without cutting
            // off the other types.
            foreach (AudioClipType type in System.Enum.GetValues(typeof(AudioClipType)))
                _sources[type] = gameObject.AddComponent<AudioSource>();
        }

        public void PlaySound(AudioClipType type)
        {
            AudioSource source = _sources[type];
            source.clip = Storage.GetAudioClip(type);
            source.volume = GetVolume(type);
            source.pitch = GetPitch(type);
            // Calling Play on a source that is already playing restarts it from the start with the
            // new clip.
            source.Play();
        }

        public void PlayOneShotSound(AudioClipType type)
        {
            _oneShotSource.pitch = GetPitch(type);
            _oneShotSource.PlayOneShot(Storage.GetAudioClip(type), GetVolume(type));
        }

        /// <summary>
        /// Example: a range of 0.8 to 1.0 with EffectsVolume 0.5 gives a volume between 0.4 and
        /// 0.5.
        /// </summary>
        private float GetVolume(AudioClipType type) =>
            Random.Range(Storage.GetAudioMinVolume(type), Storage.GetAudioMaxVolume(type)) * EffectsVolume;

        private static float GetPitch(AudioClipType type) =>
            Random.Range(Storage.GetAudioMinPitch(type), Storage.GetAudioMaxPitch(type));
    }
}
