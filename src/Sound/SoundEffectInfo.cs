/*
 * Serializable pairing of a SoundType with its AudioClip, editable in the inspector.
 */
using UnityEngine;

namespace Sound
{
    [System.Serializable]
    public struct SoundEffectInfo
    {
        public SoundType type;
        public AudioClip clip;
    }
}
