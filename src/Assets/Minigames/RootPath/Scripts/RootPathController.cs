/*
 * Runs a path puzzle. StartLevel builds a four-folder path under "root" from distinct random names
 * and shows it. It then scatters nine moving labels carrying those four names plus five distinct
 * decoys. The player must click the path's names from the deepest one back toward the root: each
 * right click trims the shown path, a wrong one plays a bad sound and fails the level, and
 * removing the last name wins. FinishLevel stops the timer, plays the done sound on a win and
 * reports the result.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Assets.Minigames.RootPath.Scripts
{
    public class RootPathController : LevelController
    {
        private string _root = "root";

        private string[] _folderNames;
        private List<string> _folderNamesToSpawn;

        private List<string> _fullPath;
        private int _fullPathCount;

        [SerializeField] private TMP_Text _fullPathText;
        [SerializeField] private FolderName _folderNamePref;
        [SerializeField] private Transform _spawnArea;

        public override void Init(LevelConfig.Model info)
        {
            _root = "root";
            _fullPath = new List<string>();
            // Every spawned name must be unique, so _folderNames must hold at least nine distinct
            // names to cover four path names plus five decoys.
            _fullPathCount = 4;
            _folderNames = new string[]
            {
                "abc", "capybara", "system", "unity", "lorem", "coffe", "linkinpark", "newfolder", "secret", "games", "coding", "ipsum", "admin", "local",
            };
            _folderNamesToSpawn = new List<string>();
            model = info;
            onInit?.Invoke();
        }

        public override void StartLevel()
        {
            GenerateFullPath();
            timer = StartCoroutine(TimerToEnd());
            onStart?.Invoke();
        }

        public override void FinishLevel(bool result)
        {
            if (result)
            {
                print("succes");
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

            onFinish?.Invoke(result);
        }

        private string GenerateNewName()
        {
            string selectedName;
            bool available = false;
            // Keeps drawing at random until it finds a name not yet queued in _folderNamesToSpawn,
            // so the pool must still contain at least one name that is not queued.
            do
            {
                selectedName = _folderNames[UnityEngine.Random.Range(0, _folderNames.Length)];
                if (!_folderNamesToSpawn.Contains(selectedName))
                {
                    available = true;
                }
            } while (!available);

            return selectedName;
        }

        private void GenerateFullPath()
        {
            // Builds the shown path while picking names, for example
            // "root/abc/unity/games/coding". The same names also go into the spawn queue, so
            // decoys cannot repeat them.
            _fullPathText.text = _root;
            for (int i = 0; i < _fullPathCount; i++)
            {
                string name;
                name = GenerateNewName();
                _fullPathText.text += "/" + name;
                _fullPath.Add(name);
                _folderNamesToSpawn.Add(name);

            }

            SpawnFolderNames();
        }

        private void SpawnFolderNames()
        {
            int spawnsCount = 9;
            Bounds bounds = _spawnArea.GetComponent<SpriteRenderer>().bounds;

            // Adds 9 − 4 = 5 decoys, which leaves nine distinct names in the queue.
            for (int i = 0; i < spawnsCount - _fullPathCount; i++)
            {
                _folderNamesToSpawn.Add(GenerateNewName());
            }

            for (int i = 0; i < spawnsCount; i++)
            {
                Vector2 spawnPosition = new Vector2(
                UnityEngine.Random.Range(bounds.min.x, bounds.max.x),
                UnityEngine.Random.Range(bounds.min.y, bounds.max.y));

                FolderName folder = Instantiate(_folderNamePref, spawnPosition, Quaternion.identity, placeholder);
                // Each label takes a random queued name, which is then removed, so each of the
                // nine names is spawned exactly once.
                string name = _folderNamesToSpawn[UnityEngine.Random.Range(0, _folderNamesToSpawn.Count)];
                folder.Init(OnNameClick, name, bounds);
                _folderNamesToSpawn.Remove(name);
            }
        }

        private void ResetFullPathText()
        {
            _fullPathText.text = _root;
            foreach (string name in _fullPath)
            {
                _fullPathText.text += "/" + name;
            }
        }

        private void OnNameClick(string clickedName)
        {
            // The expected name is the last one in the path. For root/abc/unity/games/coding the
            // first right click is "coding", which leaves root/abc/unity/games.
            if (clickedName != _fullPath[_fullPath.Count - 1])
            {
                Sound.SoundManager.Instance.MakeSound(SoundType.BadSound);
                FinishLevel(false);
            }
            else
            {
                _fullPath.RemoveAt(_fullPath.Count - 1);
                ResetFullPathText();
                if (_fullPath.Count == 0)
                {
                    FinishLevel(true);
                }
            }
        }
    }
}
