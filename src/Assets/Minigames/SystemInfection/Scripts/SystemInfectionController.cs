/*
 * Runs a tapping race: each tap on the virus raises a progress value by 0.05, while a coroutine
 * lowers it by 0.01 every 0.1 s, and reaching 1 wins. UpdateScales turns progress into the virus
 * growing while the antiviruses shrink and slide along their directions, working from the scales
 * recorded in Init. FinishLevel clears _isPlaying, which stops both taps and the decay loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Minigames.SystemInfection.Scripts
{
    public class SystemInfectionController : LevelController
    {
        [SerializeField] private MouseClick _mouseClick;

        [Range(0f, 5f)]
        [SerializeField] private float _scale;
        [Range(0f, 1f)]
        [SerializeField] private float _antiVirusMinScale;

        [Space]
        [SerializeField] private Transform _virus;
        [SerializeField] private List<Antivirus> _antiViruses;

        private Vector3 _originVirusScale;
        private List<Vector3> _originAntiVirusesScale;

        private float _progress;
        private bool _isPlaying;

        public override void Init(LevelConfig.Model info)
        {
            // Init must run before StartLevel, because it records each antivirus's start position
            // and the original scales that UpdateScales works from.
            _mouseClick.Init(VirusTap);
            _progress = 0;

            _originVirusScale = _virus.localScale;

            _originAntiVirusesScale = new List<Vector3>();

            foreach (Antivirus av in _antiViruses)
            {
                av.Init();
                _originAntiVirusesScale.Add(av.transform.localScale);
            }

            model = info;
            onInit?.Invoke();
        }

        public override void StartLevel()
        {
            _isPlaying = true;
            StartCoroutine(SubstractProgress());
            timer = StartCoroutine(TimerToEnd());
            onStart?.Invoke();
        }

        public override void FinishLevel(bool result)
        {
            if (result)
            {
                print("succes");
                _antiViruses.ForEach(x => x.transform.localScale = Vector3.zero);
            }
            else
            {
                print("fail");
            }

            if (timer != null)
            {
                StopCoroutine(timer);
            }

            if (result)
            {
                Sound.SoundManager.Instance.MakeSound(SoundType.DoneLevel);
            }

            _isPlaying = false;
            onFinish?.Invoke(result);
        }

        private void UpdateScales()
        {
            if (_progress >= 1)
            {
                _progress = 1;
            }
            // With original scale 1, _scale 2 and progress 0.5, the virus scale becomes 2 on each
            // axis.
            _virus.transform.localScale = _originVirusScale + Vector3.one * _progress * _scale;
            for (int i = 0; i < _antiViruses.Count; i++)
            {
                // Antivirus scale is original × (1 − progress) plus the minimum: original 1,
                // progress 0.5 and minimum 0.2 give 0.7, and at full progress only the minimum is
                // left.
                _antiViruses[i].transform.localScale = _originAntiVirusesScale[i] - _originAntiVirusesScale[i] * _progress + Vector3.one * _antiVirusMinScale;
                _antiViruses[i].UpdatePosition(_progress);
            }
            if (_progress >= 1)
            {
                FinishLevel(true);
            }
        }

        private IEnumerator SubstractProgress()
        {
            while (_isPlaying)
            {
                if (_progress > 0)
                {
                    // Decay runs only while progress is above zero. At 0.1 per second it cancels
                    // two taps a second, so the player must tap faster than that to gain ground.
                    _progress -= 0.01f;
                    UpdateScales();
                }
                yield return new WaitForSeconds(0.1f);
            }
        }

        private void VirusTap()
        {
            // Taps count only after StartLevel and before the level ends; with no decay, about
            // twenty taps reach 1.
            if (_isPlaying && _progress < 1)
            {
                _progress += 0.05f;
                UpdateScales();
            }
        }
    }
}
