/*
 * Spawns labeled moving targets for the worm level. Spawning begins with the level: after
 * _firstCooldown, one target appears every random interval between the cooldown limits. Each
 * target gets a weighted-random prefab, a random point in a random spawn zone, a speed toward the
 * opposite side and a label joining a random name and domain. On finish, spawning stops and all
 * targets in the container halt.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace BackWormShooter
{
    public class TargetsSpawner : MonoBehaviour
    {
        [SerializeField] private Transform _container;
        [SerializeField] private float _firstCooldown;
        [SerializeField] private float _minCooldown;
        [SerializeField] private float _maxCooldown;

        [Header("Spawn")]
        [SerializeField] private List<PrefabWithChance> _prefabs = new List<PrefabWithChance>();
        [SerializeField] private List<SpriteRenderer> _spawnZones = new List<SpriteRenderer>();
        [SerializeField] private List<string> _randomNames = new List<string>();
        [SerializeField] private List<string> _randomDomains = new List<string>();

        [Header("Enemy")]
        [SerializeField] private float _minSpeed;
        [SerializeField] private float _maxSpeed;

        private BugWormShooterController _bugWormShooterController;
        private Coroutine _spawnCoroutine;

        public void Init(BugWormShooterController bugWormShooterController)
        {
            _bugWormShooterController = bugWormShooterController;
            _bugWormShooterController.SubscribeToStart(StartSpawning);
            _bugWormShooterController.SubscribeToFinish(OnFinish);
        }

        public void StartSpawning()
        {
            _spawnCoroutine = StartCoroutine(Spawner());
        }

        public void StopSpawning()
        {
            if (_spawnCoroutine != null)
                StopCoroutine(_spawnCoroutine);
        }

        private IEnumerator Spawner()
        {
            yield return new WaitForSeconds(_firstCooldown);

            while (true)
            {
                SpawnOneTarget();
                yield return new WaitForSeconds(Random.Range(_minCooldown, _maxCooldown));
            }
        }

        private void SpawnOneTarget()
        {
            MovingTarget target = Instantiate(GetRandomPrefab(), _container).GetComponent<MovingTarget>();

            Vector3 position = GetRandomSpawnPosition();
            target.transform.position = position;
            // Targets right of x = 0 move left and the others move right; a spawn at x = 3.2 gives
            // direction -1, so the speed passed to Activate is negative.
            int direction = position.x > 0 ? -1 : 1;

            string randomName = _randomNames[Random.Range(0, _randomNames.Count)];
            string randomDomains = _randomDomains[Random.Range(0, _randomDomains.Count)];
            target.Activate(Random.Range(_minSpeed, _maxSpeed) * direction, randomName + randomDomains);
        }

        private GameObject GetRandomPrefab()
        {
            // Each prefab index is added once per point of its chance, so chances 3 and 1 give [0,
            // 0, 0, 1] and a 75% / 25% split; an entry with chance 0 or less is never chosen.
            List<int> items = new List<int>();

            for (int i = 0; i < _prefabs.Count; i++)
            {
                for (int j = 0; j < _prefabs[i].chance; j++)
                    items.Add(i);
            }
            
            return _prefabs[items[Random.Range(0, items.Count)]].prefab;
        }

        private Vector3 GetRandomSpawnPosition()
        {
            // The point is uniform within the sprite's world-space bounds, with z forced to 0.
            Bounds bounds = _spawnZones[Random.Range(0, _spawnZones.Count)].bounds;
            return new Vector3(Random.Range(bounds.min.x, bounds.max.x), Random.Range(bounds.min.y, bounds.max.y), 0f);
        }
        
        private void OnFinish(bool result)
        {
            StopSpawning();

            foreach (MovingTarget item in _container.GetComponentsInChildren<MovingTarget>())
                item.Deactivate();
        }

        /// <summary>
        /// Serializable so each prefab and its integer weight can be edited as a list in the
        /// inspector.
        /// </summary>
        [System.Serializable]
        private struct PrefabWithChance
        {
            public GameObject prefab;
            public int chance;
        }
    }
}
