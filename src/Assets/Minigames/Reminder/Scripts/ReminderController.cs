/*
 * Runs a memory round in which the grid is built during Init. On start it picks a sequence of
 * tiles and blinks them half a second apart, and only then lets the tiles report clicks. Each
 * click must match the next tile of the sequence: a wrong one fails the level, and emptying the
 * sequence wins it. Finishing stops the level timer, unsubscribes the click handler from every
 * tile and reports the result through onFinish.
 */
using MiniGameTools;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Minigames.Reminder.Scripts
{
    public class ReminderController : LevelController
    {
        [SerializeField] private GridManager _gridManager;

        private List<Tile> _tiles;
        private List<Tile> _tileCombination;
        private int _combinationCount;

        public override void Init(LevelConfig.Model info)
        {
            _combinationCount = 3;
            // Generation runs synchronously here, and OnGreedGenerated fills _tiles before Init
            // returns, so StartLevel and FinishLevel can rely on it.
            _gridManager.Init(OnGreedGenerated, placeholder, true);
            _tileCombination = new List<Tile>();
            model = info;
            onInit?.Invoke();
        }

        public override void StartLevel()
        {
            // The sequence is chosen before the timer starts, and clicks stay off until
            // ShowCombination has blinked every tile.
            GenerateCombiantion(_combinationCount);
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

            // Removes the handler that ShowCombination added, so tiles stop reporting clicks once
            // there is a result.
            _tiles.ForEach(t => t.ForbidClick(OnTilePress));

            if (result)
            {
                Sound.SoundManager.Instance.MakeSound(SoundType.DoneLevel);
            }

            onFinish?.Invoke(result);
        }

        private void OnGreedGenerated(List<Tile> tiles)
        {
            _tiles = tiles;
        }

        private void OnTilePress(Vector2 tileKey)
        {
            print(tileKey);
            // An empty sequence counts as solved, so a click at that point wins at once.
            if (_tileCombination.Count == 0)
            {
                FinishLevel(true);
                return;
            }
            // Only the front of the sequence is accepted, and a tile matches by its grid key
            // rather than by object.
            if (tileKey != _tileCombination[0].GetKeyPosition())
            {
                FinishLevel(false);
                return;
            }
            print("one more");
            // Removing the front makes the next tile the expected one; with three entries, three
            // right clicks empty the list and win.
            _tileCombination.RemoveAt(0);
            if (_tileCombination.Count == 0)
            {
                FinishLevel(true);
            }
        }

        private void GenerateCombiantion(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Draws with repetition, so the same tile can appear more than once and must then
                // be clicked that many times.
                _tileCombination.Add(_tiles[UnityEngine.Random.Range(0, _tiles.Count)]);
            }

            StartCoroutine(ShowCombination());
        }

        private IEnumerator ShowCombination()
        {
            // Reads the first _combinationCount entries that GenerateCombiantion has just added,
            // and the 0.5 s wait spaces out the blinks.
            for (int i = 0; i < _combinationCount; i++)
            {
                Tile tile = _tileCombination[i];
                print(tile.GetKeyPosition().ToString());
                tile.Blink();
                yield return new WaitForSeconds(0.5f);
            }

            _tiles.ForEach(t => t.AllowClick(OnTilePress));
        }
    }
}
