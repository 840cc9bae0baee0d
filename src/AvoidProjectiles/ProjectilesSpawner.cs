/*
 * Fires projectiles from the level's turrets on a random schedule. Init precomputes a list of
 * turret indices sized from the level length and subscribes so spawning starts with the level and
 * stops on finish. Each spawn takes the front entry, has that turret launch a new projectile at a
 * random speed, and removes the entry. On finish, every projectile body under the container is
 * brought to a stop.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace AvoidProjectiles
{
    public class ProjectilesSpawner : MonoBehaviour
    {
        [Header("Spawn")]
        [SerializeField] private GameObject _prefab;
        [SerializeField] private Transform _container;
        [SerializeField] private float _firstCooldown;
        [SerializeField] private float _minCooldown;
        [SerializeField] private float _maxCooldown;

        [Header("Projectile")]
        [SerializeField] private float _minSpeed;
        [SerializeField] private float _maxSpeed;

        private AvoidProjectilesController _avoidProjectilesController;
        private Coroutine _spawnCoroutine;
        private List<int> _shootsOrder = new List<int>();

        public void Init(AvoidProjectilesController avoidProjectilesController, float levelLenght)
        {
            _avoidProjectilesController = avoidProjectilesController;
            GenerateTutelesShootOrder(levelLenght);

            _avoidProjectilesController.SubscribeToStart(StartSpawning);
            _avoidProjectilesController.SubscribeToFinish(OnFinish);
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
                SpawnOneProjectile();
                yield return new WaitForSeconds(Random.Range(_minCooldown, _maxCooldown));
            }
        }

        private void SpawnOneProjectile()
        {
            // Parenting to _container is what lets OnFinish find and freeze this projectile later.
            GameObject projectile = Instantiate(_prefab, _container);
            float randomSpeed = Random.Range(_minSpeed, _maxSpeed);

            _avoidProjectilesController.Turrels[_shootsOrder[0]].Shoot(projectile, randomSpeed);
            projectile.GetComponent<Projectile>().Activate();
            // Removing the used index makes the next spawn read the following turret in the
            // planned order.
            _shootsOrder.RemoveAt(0);
        }

        private void GenerateTutelesShootOrder(float levelLenght)
        {
            int previousIndex = -1;

            // The loop runs while i is below levelLenght / _minCooldown, so a length of 10 with a
            // minimum cooldown of 3 gives 3.33 and four entries (i = 0 to 3); _minCooldown must be
            // above zero for the loop to end.
            for (int i = 0; i < levelLenght / _minCooldown;)
            {
                int randomTurrelIndex = Random.Range(0, _avoidProjectilesController.Turrels.Count);

                // No turret fires twice in a row, unless there is only one.
                if (randomTurrelIndex == previousIndex && _avoidProjectilesController.Turrels.Count > 1)
                    continue;

                _shootsOrder.Add(randomTurrelIndex);
                previousIndex = randomTurrelIndex;
                i++;
            }
        }

        private void OnFinish(bool result)
        {
            StopSpawning();

            foreach (Rigidbody2D item in _container.GetComponentsInChildren<Rigidbody2D>())
            {
                item.velocity = Vector2.zero;
            }
        }
    }
}
