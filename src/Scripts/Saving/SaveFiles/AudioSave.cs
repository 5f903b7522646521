/*
 * Serializable holder for the music and sound-effect volume levels.
 */
using System;

namespace Saving.SaveFiles
{
    [Serializable]
    public class AudioSave
    {
        public float musicVolume;
        public float soundEffectsVolume;
    }
}
