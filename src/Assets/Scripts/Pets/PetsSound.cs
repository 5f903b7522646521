/*
 * Plays a pet sound through AudioManager at random intervals of 20 to 60 seconds, starting from
 * Start. ToggleMute stops or restarts that loop.
 */
using System.Collections;
using Audio;
using UnityEngine;

namespace PetsDLC
{
    public class PetsSound : MonoBehaviour
    {
        private const float MINIMUM_SOUND_DELAY = 20f;
        private const float MAX_SOUND_DELAY = 60f;

        [SerializeField] private AudioClipType audioClipType;

        /// <summary>
        /// Setting this field directly does not start or stop the loop; only ToggleMute does.
        /// </summary>
        public bool isMuted = false;

        private void Start() 
        {
            StartCoroutine(PlaySound());
        }

        private IEnumerator PlaySound()
        {
            while (true)
            {
                // Draws a fresh delay before each sound, so the first sound also waits at least 20
                // seconds.
                float waitTime = Random.Range(MINIMUM_SOUND_DELAY, MAX_SOUND_DELAY);
                yield return new WaitForSeconds(waitTime);
                
                AudioManager.instance.PlaySound(audioClipType);
            }
        }
        
        public void ToggleMute()
        {  
            isMuted = !isMuted; 
            if (isMuted)
                StopAllCoroutines();
            else
                StartCoroutine(PlaySound());
        }
    }
}
