// Stand-in for Unity's audio: nothing is heard. A clip has a length; a source plays it for that
// long; a mixer keeps the floats it exposes.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        private double playedAt = double.NegativeInfinity;

        public AudioClip clip
        {
            get => m_Clip;
            set => m_Clip = value;
        }

        public bool isPlaying => m_Clip != null && Engine.unscaledTime < playedAt + m_Clip.length;

        public void Play() => playedAt = Engine.unscaledTime;
    }
}

namespace UnityEngine.Audio
{
    public sealed class AudioMixer : Object
    {
        private readonly Dictionary<string, float> exposed = new Dictionary<string, float>();

        internal AudioMixer(string[] exposedParameters)
        {
            // Each exposed parameter starts at 0 here. In Unity it starts at the value the mixer
            // asset holds.
            foreach (string parameter in exposedParameters) exposed[parameter] = 0f;
        }

        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name)) return false;
            exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
    }
}
