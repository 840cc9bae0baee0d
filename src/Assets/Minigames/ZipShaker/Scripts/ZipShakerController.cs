/*
 * Runs a shaking game in which the player drags a spawned archive. FixedUpdate samples the
 * archive's position every tenth physics step and adds each sample-to-sample distance of at least
 * one unit to a spawn total. When that total reaches 10, a file with a random name flies out along
 * the last movement and the total resets. The level ends only when the timer runs out, and with
 * the default flag it wins if at least three files came out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Minigames.ZipShaker.Scripts
{
    public class ZipShakerController : LevelController
    {
        [SerializeField] private Transform _zipArchivePrefab;
        private Transform _zipArchive;
        [SerializeField] private File _filePref;
        private int _filesToShakeOut;
        private int _filesCount;
        private int _frameCounter;
        private float _spawnProgress;
        private float _progressToSpawn;

        private Vector2 _currentPosition;
        private Vector2 _previousPosition;

        private bool _canShake;

        private string[] _fileNames;
        private string[] _fileExtentions;

        public override void FinishLevel(bool result)
        {
            if (result)
            {
                print("succes");
            }
            else
            {
                Sound.SoundManager.Instance.MakeSound(SoundType.BadBeap);
                print("fail");
            }

            if (timer != null)
            {
                StopCoroutine(timer);
            }

            // Stops FixedUpdate from sampling, so no more files spawn after the result.
            _canShake = false;

            if (result)
            {
                Sound.SoundManager.Instance.MakeSound(SoundType.DoneLevel);
            }

            onFinish?.Invoke(result);
        }

        public override void Init(LevelConfig.Model info)
        {
            model = info;
            _zipArchive = Instantiate(_zipArchivePrefab, Vector2.zero, Quaternion.identity, placeholder);
            _zipArchive.GetComponent<MiniGameTools.DragDrop>().Init(LevelCamera);
            // Seeds the first sample with the archive's spawn point, so the first distance is
            // measured from there.
            _currentPosition = _zipArchive.position;

            _fileNames = new string[] {
                "abc", "capybara", "system", "unity", "diploma", "coffe", "data", "newfolder", "secret", "games", "code",
                "filename", "settings"
            };

            _fileExtentions = new string[]
            {
                "cpp", "mp4", "meta", "png", "txt", "bit", "ini",
            };

            _canShake = false;
            _filesToShakeOut = 3;
            _filesCount = 0;
            _frameCounter = 0;
            _spawnProgress = 0;
            // Each file needs ten units of counted movement, and at least three files are needed
            // by the time the timer ends.
            _progressToSpawn = 10;

            onInit?.Invoke();
        }

        public override void StartLevel()
        {
            timer = StartCoroutine(TimerToEnd());
            _canShake = true;
            onStart?.Invoke();
        }

        private void FixedUpdate()
        {
            if (_canShake)
            {
                _frameCounter++;
                // At Unity's default fixed step of 0.02 s, a sample is taken every 0.2 s.
                if (_frameCounter == 10)
                {
                    _frameCounter = 0;

                    _previousPosition = _currentPosition;
                    _currentPosition = _zipArchive.position;

                    float distance = Vector2.Distance(_previousPosition, _currentPosition);

                    // Moves shorter than one unit per sample are ignored, so slow drags add
                    // nothing. Samples 2.5 units apart add 2.5 each and spawn a file on the fourth
                    // sample.
                    if (distance >= 1)
                    {
                        _spawnProgress += distance;
                    }

                    if (_spawnProgress >= _progressToSpawn)
                    {
                        SpawnFile();
                    }
                }
            }
        }

        private void SpawnFile()
        {
            _filesCount++;
            string fileName = _fileNames[Random.Range(0, _fileNames.Length)] + "." +
                _fileExtentions[Random.Range(0, _fileExtentions.Length)];
            File newFile = Instantiate(_filePref, _zipArchive.position, Quaternion.identity, placeholder);
            // The file moves from the archive by the last sample delta.
            newFile.Init(fileName, _currentPosition - _previousPosition);
            // Resetting throws away any excess: a total of 12 gives one file and does not carry
            // the extra 2 forward.
            _spawnProgress = 0;
        }

        public override IEnumerator TimerToEnd(bool isWinOnTimerOff = false)
        {
            // Counts model.time down by frame time, so the remaining time is kept on the model
            // passed to Init.
            while (model.time > 0)
            {
                model.time -= Time.deltaTime;
                yield return null;
            }

            // When DontFinishAfterTimeEnd is set, the timer ends without calling FinishLevel.
            if (!DontFinishAfterTimeEnd)
            {
                // With the default false, three or more files win and fewer fail; passing true
                // swaps the two outcomes.
                if (_filesCount >= _filesToShakeOut)
                {
                    FinishLevel(!isWinOnTimerOff);
                }
                else
                {
                    FinishLevel(isWinOnTimerOff);
                }
            }
        }
    }
}
