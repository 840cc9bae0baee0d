/*
 * Spawns enemies just outside the camera view once the level starts, picking prefabs by weight and
 * never using the same screen edge twice in a row. Init registers a start callback with
 * VirusDefenseController; the coroutine then waits _firstCooldown and spawns at random intervals.
 * Each enemy gets the shared material and colour, the target and a random speed. StopSpawner halts
 * spawning and stops the enemies still under the container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VirusDefense
{
    public class EnemiesSpawner : MonoBehaviour
    {
        [Header("Enemy Settings")]
        [SerializeField] private float _minSpeed;
        [SerializeField] private float _maxSpeed;
        [SerializeField] private Material _material;
        [SerializeField] private Color _color;
        [SerializeField] private Transform _enemiesContainer;
        
        [Header("Spawn Settings")]
        [SerializeField] private List<PrefabWithChance> _prefabs = new List<PrefabWithChance>();
        [SerializeField] private float _spawnOffset;
        [SerializeField] private float _firstCooldown;
        [SerializeField] private float _minCooldown;
        [SerializeField] private float _maxCooldown;
        [SerializeField] private int _enemiesCount;

        private VirusDefenseController _virusDefenseController;
        private Coroutine _spawnCoroutine;
        private Transform _enemyTarget;
        private List<Vector2> _spawnSides = new List<Vector2>();
        private Vector2 _previousSpawnSide = Vector2.zero;
        private Camera _camera;

        public void Init(VirusDefenseController virusDefenseController, Transform enemyTarget, Camera camera)
        {
            _enemyTarget = enemyTarget;
            _camera = camera;
            _virusDefenseController = virusDefenseController;
            // Spawning begins only when the controller raises its start event, not at Init.
            _virusDefenseController.SubscribeToStart(() => { _spawnCoroutine = StartCoroutine(Spawner()); });
        }

        public void StopSpawner()
        {
            if (_spawnCoroutine != null)
            {
                StopCoroutine(_spawnCoroutine);
            }
            
            var enemies = _enemiesContainer.GetComponentsInChildren<Enemy>();
            foreach (var enemy in enemies)
            {
                enemy.Deactivate();
            }
        }

        private IEnumerator Spawner()
        {
            var spawnedEnemies = 0;
            yield return new WaitForSeconds(_firstCooldown);
            // For a positive count this spawns exactly _enemiesCount enemies, each followed by a
            // wait drawn between _minCooldown and _maxCooldown.
            while (spawnedEnemies != _enemiesCount)
            {
                SpawnOneEnemy();
                spawnedEnemies++;
                yield return new WaitForSeconds(UnityEngine.Random.Range(_minCooldown, _maxCooldown));
            }
        }

        private void SpawnOneEnemy()
        {
            var obj = Instantiate(GetRandomEnemyPrefab(), _enemiesContainer);
            var spawnPosition = CreateSpawnPosition();
            obj.transform.position = spawnPosition;
            var enemy = obj.GetComponent<Enemy>();
            enemy.Activate(_virusDefenseController, _material, _color, _enemyTarget, UnityEngine.Random.Range(_minSpeed, _maxSpeed));
        }

        private Vector3 CreateSpawnPosition()
        {
            List<Vector2> sides = new List<Vector2>(){Vector2.up, Vector2.down, Vector2.left, Vector2.right};
            // Removing the last side leaves three choices, so consecutive enemies come from
            // different edges; on the first call Vector2.zero is not in the list, so all four
            // remain.
            sides.Remove(_previousSpawnSide);

            var selectedSide = sides[UnityEngine.Random.Range(0, sides.Count)];
            _previousSpawnSide = selectedSide;
            // Works in screen pixels: the chosen edge fixes one axis at 0 or the full size, and
            // the other is random along that edge; e.g. right gives x = pixelWidth with a random
            // y.
            int spawnPositionX = selectedSide == Vector2.right ? _camera.pixelWidth : 
                selectedSide == Vector2.left ? 0 : UnityEngine.Random.Range(0, _camera.pixelWidth);
            int spawnPositionY = selectedSide == Vector2.up ? _camera.pixelHeight : 
                selectedSide == Vector2.down ? 0 : UnityEngine.Random.Range(0, _camera.pixelHeight);
            // Moves the point _spawnOffset world units further out past the chosen edge, so the
            // enemy starts off screen.
            var offsetX = selectedSide == Vector2.right ? _spawnOffset : selectedSide == Vector2.left ? -_spawnOffset : 0 ;
            var offsetY = selectedSide == Vector2.up ? _spawnOffset : selectedSide == Vector2.down ? -_spawnOffset : 0 ;

            var spawnPosition = _camera.ScreenToWorldPoint(new Vector2(spawnPositionX, spawnPositionY)) + new Vector3(offsetX, offsetY);
            
            // z is forced to 0 after conversion, so enemies sit on that plane whatever the
            // camera's depth.
            spawnPosition.z = 0;

            return spawnPosition;
        }

        private GameObject GetRandomEnemyPrefab()
        {
            // Weighted pick: each prefab index is listed chance times, then one entry is drawn.
            // E.g. chances 3 and 1 give the first prefab 75%, and a chance of 0 or less leaves a
            // prefab out.
            List<int> chances = new List<int>();
            for (int i = 0; i < _prefabs.Count; i++)
            {
                for (int j = 0; j < _prefabs[i].chance; j++)
                {
                    chances.Add(i);
                }
            }
            return _prefabs[chances[UnityEngine.Random.Range(0, chances.Count)]].prefab;
        }

        [Serializable]
        private struct PrefabWithChance
        {
            public GameObject prefab;
            public int chance;
        }
    }

}
