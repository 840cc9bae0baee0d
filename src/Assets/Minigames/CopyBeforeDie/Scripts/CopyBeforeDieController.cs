/*
 * Runs the minigame where the player drags six spawned files from the root container into the
 * virus container before time runs out. Init seeds the root count with six and the virus count
 * with zero. StartLevel spawns the files inside the root bounds and wires each file's press and
 * release to both containers and to the win check. Each container changes only its own count, and
 * the level succeeds once the virus count reaches six.
 */
using Sound;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Minigames.CopyBeforeDie.Scripts
{
    public class CopyBeforeDieController : LevelController
    {
        private string[] _fileNames;
        private string[] _fileExtentions;
        private int _filesCount;

        [SerializeField] private Container _rootContainer;
        [SerializeField] private Container _virusContainer;
        [SerializeField] private File _filePref;

        public override void Init(LevelConfig.Model info)
        {
            _fileNames = new string[]
            {
                "abc", "capybara", "system", "unity", "diploma",
                "coffe", "data", "newfolder", "secret", "games",
                "code", "filename", "settings"
            };
            _fileExtentions = new string[]
            {
                "cpp", "mp4", "meta", "png", "txt", "bit", "ini"
            };

            // This must match the root's starting count, because files spawn inside the root and
            // the win check compares against this value.
            _filesCount = 6;

            _rootContainer.Init(_filesCount);
            _virusContainer.Init(0);


            model = info;
            onInit?.Invoke();
        }

        public override void StartLevel()
        {
            SpawnFiles();
            timer = StartCoroutine(TimerToEnd());
            onStart?.Invoke();
        }

        public override void FinishLevel(bool result)
        {
            if (result) { print("succes"); }
            else { print("fail"); }
            if (timer != null) { StopCoroutine(timer); }
            // Clearing the file events stops later drags from changing counts or firing the win
            // check again after the level ends.
            foreach (var f in placeholder.GetComponentsInChildren<File>())
            {
                f.OnMouseDown.RemoveAllListeners();
                f.OnMouseUp.RemoveAllListeners();
            }
            if (result)
            {
                SoundManager.Instance.MakeSound(SoundType.DoneLevel);
            }
            onFinish?.Invoke(result);
        }

        private void SpawnFiles()
        {
            Bounds containerBounds = _rootContainer.bounds;

            for (int i = 0; i < _filesCount; i++)
            {
                // Insetting by one unit from each edge keeps a file inside the root bounds; for
                // example, bounds spanning x -4..4 give x in -3..3.
                Vector3 pos = new Vector3(
                    UnityEngine.Random.Range(containerBounds.min.x + 1f, containerBounds.max.x - 1f),
                    UnityEngine.Random.Range(containerBounds.min.y + 1f, containerBounds.max.y - 1f),
                    -1f
                );
                File file = Instantiate(_filePref, pos, Quaternion.identity, placeholder);

                string name = _fileNames[UnityEngine.Random.Range(0, _fileNames.Length)] + "." +
                _fileExtentions[UnityEngine.Random.Range(0, _fileExtentions.Length)];

                file.Init(name);

                file.OnMouseDown.AddListener(_rootContainer.OnDrag);
                file.OnMouseDown.AddListener(_virusContainer.OnDrag);

                file.OnMouseUp.AddListener(_rootContainer.OnDrop);
                file.OnMouseUp.AddListener(_virusContainer.OnDrop);

                // This is added after both OnDrop listeners, so the counts are already updated
                // when the check runs.
                file.OnMouseUp.AddListener(CheckFilesCopied);

            }
        }

        private void CheckFilesCopied(Vector2 pos)
        {
            if (_virusContainer.filesInContainer == _filesCount)
            {
                FinishLevel(true);
            }
        }
    }
}
