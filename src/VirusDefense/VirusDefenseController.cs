/*
 * Runs the virus defense level. Init wires the spawner and swiper to the level camera, StartLevel
 * starts the timer and swipe input, and FinishLevel stops the timer, pending losses and spawning
 * before reporting the result. Enemies reaching the target lead to a loss through OnEnemyCollide.
 */
using UnityEngine;

namespace VirusDefense
{
    public class VirusDefenseController : LevelController
    {
        [SerializeField] private MiniGameTools.Swiper _swiper;
        
        [Header("Enemy")] 
        [SerializeField] private Transform _enemyTarget;
        [SerializeField] private EnemiesSpawner _enemiesSpawner;

        [SerializeField] private float _delayBeforeLose;

        public override void Init(LevelConfig.Model info)
        {
            model = info;
            // The spawner subscribes to the start event here, so Init must run before StartLevel
            // raises onStart.
            _enemiesSpawner.Init(this, _enemyTarget, LevelCamera);
            _swiper.Init(LevelCamera);
            onInit?.Invoke();
        }

        public override void StartLevel()
        {
            timer = StartCoroutine(TimerToEnd(true));
            _swiper.Activate();
            onStart?.Invoke();
        }

        public override void FinishLevel(bool result)
        {
            if (timer != null)
            {
                StopCoroutine(timer);
            }
            // Cancels every pending Lose call, so a scheduled loss cannot fire after the level has
            // already finished.
            CancelInvoke(nameof(Lose));
            // Also sets the velocity of each enemy still under the container to zero.
            _enemiesSpawner.StopSpawner();
            if (result)
            {
                Sound.SoundManager.Instance.MakeSound(SoundType.DoneLevel);
            }
            onFinish?.Invoke(result);
        }
        
        public void OnEnemyCollide()
        {
            // Losing is delayed by _delayBeforeLose; each collision schedules another call, and
            // FinishLevel cancels those still pending.
            Invoke(nameof(Lose), _delayBeforeLose);
        }

        private void Lose()
        {
            FinishLevel(false);
        }
    }
}
