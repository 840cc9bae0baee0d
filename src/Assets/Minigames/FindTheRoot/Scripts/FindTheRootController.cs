/*
 * Runs a shell game: one folder named root is highlighted, then every label is scrambled and the
 * folders swap places several times, and the player must click the folder still named root. Init
 * names the folders at random and records their positions. StartLevel enables clicks at once and
 * starts the shuffle sequence, and FinishLevel removes the click handlers. A click on any other
 * folder fails the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Sound;

namespace Assets.Minigames.FindTheRoot.Scripts
{
    public class FindTheRootController : LevelController
    {
        [SerializeField] private List<FolderScript> _folders;

        private List<Vector2> _folderPositions;
        private float _shuffleTime;
        private int _shufflesCount;
        private string _lookingFolderName;

        private string[] _folderNames;

        public override void Init(LevelConfig.Model info)
        {
            // root is not in the name pool, so only the renamed middle folder can match a click.
            _lookingFolderName = "root";
            _folderNames = new string[]
            {
                "abc", "capybara", "system", "unity",
                "lorem", "coffe", "linkinpark", "newfolder",
                "secret", "games", "coding", "ipsum",
                "admin", "local",
            };
            _shuffleTime = 0.5f;
            _shufflesCount = 5;
            _folderPositions = new List<Vector2>();
            foreach (var folder in _folders)
            {
                folder.Init(_folderNames[UnityEngine.Random.Range(0, _folderNames.Length)]);
                _folderPositions.Add(folder.transform.position);
            }
            // Count / 2 picks the middle entry, for example index 2 of 5. ShuffleCoroutine
            // highlights the same index.
            _folders[_folders.Count / 2].SetNewName(_lookingFolderName);

            model = info;
            onInit?.Invoke();
        }

        public override void StartLevel()
        {
            timer = StartCoroutine(TimerToEnd());
            _folders.ForEach(f => f.SubscripeAction(OnFolderClick));
            StartCoroutine(ShuffleCoroutine());
            onStart?.Invoke();
        }

        public override void FinishLevel(bool result)
        {
            if (result) { print("succes"); }
            else { print("fail"); }
            _folders.ForEach(f => f.UnsubscripeAction(OnFolderClick));
            if (timer != null) { StopCoroutine(timer); }
            if (result)
            {
                SoundManager.Instance.MakeSound(SoundType.DoneLevel);
            }
            onFinish?.Invoke(result);
        }
        /// <summary>
        /// With 0.5 s steps, the target grows and shrinks over 2.5 s, then the labels are
        /// scrambled, then a 0.5 s pause, then five swaps of 0.5 s each, about 5.5 s in all.
        /// </summary>
        private IEnumerator ShuffleCoroutine()
        {
            _folders[_folders.Count / 2].ShowFolder(_shuffleTime * 5);
            yield return new WaitForSeconds(_shuffleTime * 5);
            ChangeFoldersName();
            yield return new WaitForSeconds(_shuffleTime);

            for (int i = 0; i < _shufflesCount; i++)
            {
                ShuffleFolders();
                yield return new WaitForSeconds(_shuffleTime);
            }
        }
        private void ChangeFoldersName()
        {
            _folders.ForEach(x => x.HashName());
        }

        private void ShuffleFolders()
        {
            // The list is reassigned each time, so every swap starts from the previous
            // arrangement, and folder i moves to whatever position lands at index i.
            _folderPositions = _folderPositions.Shuffle().ToList();

            for (int i = 0; i < _folders.Count; i++)
            {
                _folders[i].ShuffleStep(_shuffleTime, _folderPositions[i]);
            }
        }

        private void OnFolderClick(string name)
        {
            if (name == _lookingFolderName)
            {
                FinishLevel(true);
                SoundManager.Instance.MakeSound(SoundType.BounceClick);
            }
            else
            {
                SoundManager.Instance.MakeSound(SoundType.BadBeap);
                FinishLevel(false);
            }
        }
    }
}
