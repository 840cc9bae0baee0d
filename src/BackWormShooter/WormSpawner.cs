/*
 * Keeps one worm ready at the spawn point. Init spawns the first worm and registers two swipe
 * handlers, one that activates the current worm and one that schedules the next worm after
 * _cooldown. On finish, further spawns are suppressed and all worms in the container are frozen.
 */
using UnityEngine;

namespace BackWormShooter
{
    public class WormSpawner : MonoBehaviour
    {
        [Header("Worm")]
        [SerializeField] private GameObject _prefab;
        [SerializeField] private Transform _container;
        [SerializeField] private Transform _spawnTransform;
        [SerializeField] private float _cooldown;

        private BugWormShooterController _bugWormShooterController;
        private MiniGameTools.Swiper _swiper;
        private bool _ignoreSpawn;

        public Worm CurrentWorm { get; private set; }

        public void Init(BugWormShooterController bugWormShooterController, MiniGameTools.Swiper swiper)
        {
            _bugWormShooterController = bugWormShooterController;
            _bugWormShooterController.SubscribeToFinish(OnFinish);

            _swiper = swiper;
            _swiper.SubscribeOnSwipe(() => { CurrentWorm.Activate(_bugWormShooterController); });
            _swiper.SubscribeOnSwipe(Reload);

            SpawnWorm();
        }

        public void Reload()
        {
            // Invoke finds the method by name, so renaming SpawnWorm requires changing this
            // string.
            Invoke("SpawnWorm", _cooldown);
        }

        private void SpawnWorm()
        {
            // Set in OnFinish, so a spawn already scheduled by Invoke creates nothing after the
            // level ends.
            if (_ignoreSpawn)
                return;

            CurrentWorm = Instantiate(_prefab, _container).GetComponent<Worm>();
            CurrentWorm.transform.position = _spawnTransform.position;
        }

        private void OnFinish(bool result)
        {
            _ignoreSpawn = true;
            _swiper.UnsubscribeToSwipeEnd(Reload);

            foreach (Worm item in _container.GetComponentsInChildren<Worm>())
                item.Deactivate();
        }
    }
}
