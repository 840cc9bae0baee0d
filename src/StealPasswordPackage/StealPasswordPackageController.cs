/*
 * Runs the package-sorting level. StartLevel starts the base class's timer coroutine with a false
 * result, plus a coroutine that spawns the configured number of packages under the placeholder,
 * one every _sendCooldown seconds, each moving from the start point to the end point. One package
 * chosen at random is marked correct. Every package gets the basket test and a callback that
 * finishes the level as won. FinishLevel stops the timer, plays the done sound only on a win and
 * raises onFinish.
 */
using System.Collections;
using UnityEngine;

namespace StealPasswordPackage
{
    /// <summary>
    /// Packages are sent one after another from the start point towards the end point; dropping the
    /// marked one into the basket wins, and the timer running out finishes with false.
    /// </summary>
    public class StealPasswordPackageController : LevelController
    {
        [Header("Components")]
        [SerializeField] private Package _packagePrefab;
        [SerializeField] private Transform _startPoint;
        [SerializeField] private Transform _endPoint;
        [SerializeField] private SpriteRenderer _basket;

        [Header("Packages")]
        [SerializeField] private int _packagesCount;
        [SerializeField] private float _speed;
        [SerializeField] private float _sendCooldown;

        public override void Init(LevelConfig.Model info)
        {
            model = info;
            onInit?.Invoke();
        }

        public override void StartLevel()
        {
            timer = StartCoroutine(TimerToEnd(false));
            StartCoroutine(SendPackages());
            onStart?.Invoke();
        }

        public override void FinishLevel(bool result)
        {
            // timer is set in StartLevel, so the check lets FinishLevel run even before the level
            // has started.
            if (timer != null)
                StopCoroutine(timer);

            if (result)
                Sound.SoundManager.Instance.MakeSound(SoundType.DoneLevel);

            onFinish?.Invoke(result);
        }

        private IEnumerator SendPackages()
        {
            // With _packagesCount 5 the index is 0 to 4, and the loop marks exactly that package.
            int correctIndex = Random.Range(0, _packagesCount);

            for (int i = 0; i < _packagesCount; i++)
            {
                Package package = Instantiate(_packagePrefab, _startPoint.position, Quaternion.identity, placeholder);
                package.Init(_speed, IsInBasket, () => FinishLevel(true));
                package.SetMovePoint(_endPoint.position);

                if (i == correctIndex)
                    package.SetCorrect();

                yield return new WaitForSeconds(_sendCooldown);
            }
        }

        private bool IsInBasket(Vector2 pos) => _basket.bounds.Contains(pos);
    }
}
