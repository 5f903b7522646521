/*
 * Starts the shower audio when enabled, at the clip's minimum volume scaled by the current effects
 * volume. The volume is read only at enable time.
 */
using Audio;
using UnityEngine;

namespace Other
{
    public class ShowerSound : MonoBehaviour
    {
        [SerializeField] private AudioClipData clipData;
        [SerializeField] private AudioSource audioSource;

        private void OnEnable()
        {
            audioSource.volume = clipData.minVolume * AudioManager.instance.EffectsVolume;
            audioSource.Play();
        }
    }
}
