/*
 * Keeps one sound manager alive across scenes that plays sound effects on pooled objects and
 * switches background music. Awake keeps the first instance, destroys later duplicates, builds the
 * pool and takes the AudioSource on its own object for music. MakeSound finds the clip for a sound
 * type, plays it on an object taken from the pool, and has that object's SoundEffect return it to
 * the pool after the clip's length. Music and effect volumes are set through AudioMixer
 * parameters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

namespace Sound
{
    public class SoundManager : MonoBehaviour
    {
        [SerializeField]
        AudioMixer _mixer;

        [SerializeField] private List<SoundEffectInfo> _sounds = new List<SoundEffectInfo>();


        public static SoundManager Instance { get; private set;}

        [Header("Pool info")]
        [SerializeField]
        private GameObject _parent;
        [SerializeField]
        private GameObject _prefab;
        [SerializeField]
        private int _poolSize = 15;
        [SerializeField]
        private AudioClip menuMusic;
        [SerializeField]
        private AudioClip gameMusic;
        private AudioSource music;

        private ObjectsPool _pool;


        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(this.gameObject);
                return;
            }
            SoundManager.Instance = this;
            // Passing the component keeps its whole GameObject across scene loads.
            DontDestroyOnLoad(this);

            _pool = new ObjectsPool(_poolSize, _prefab, _parent);
            music = GetComponent<AudioSource>();
        }

        public void MakeSound(SoundType type)
        {
            // Find returns the first entry with a matching type.
            SoundEffectInfo _sound = _sounds.Find(x => x.type == type);
            var soundObject = _pool.GetObject();
            soundObject.GetComponent<SoundEffect>()
                .SetInfo(_sound.clip.length, _pool.AddObject);
            var audioSource = soundObject.GetComponent<AudioSource>();
            audioSource.clip = _sound.clip;
            audioSource.Play();
        }

        public void SetMusicVolume(float value)
        {
            _mixer.SetFloat("MusicVolume", value);
        }

        public float GetMusicVolume()
        {
            _mixer.GetFloat("MusicVolume", out var value);
            return value;
        }

        public void SetSoundVolume(float value)
        {
            _mixer.SetFloat("SoundsVolume", value);
        }

        public void PlayMenuMusic()
        {
            music.clip = menuMusic;
            music.Play();
        }

        public void PlayGameMusic()
        {
            music.clip = gameMusic;
            music.Play();
        }
    }
}
