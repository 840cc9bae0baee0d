/*
 * Runs the worm-shooting level. Init binds the swiper to the camera, sets up the worm and target
 * spawners and shows the starting counter. StartLevel starts the timer and only then activates the
 * swiper. _scoreToWin counts down as hits arrive, and the level is won when it reaches exactly
 * zero.
 */
using UnityEngine;

namespace BackWormShooter
{
    public class BugWormShooterController : LevelController
    {
        [Header("Components")]
        [SerializeField] private WormSpawner _wormSpawner;
        [SerializeField] private TargetsSpawner _targetsSpawner;
        [SerializeField] private MiniGameTools.Swiper _swiper;
        [SerializeField] private TextMesh _scoreText;

        [SerializeField] private int _scoreToWin;

        public Vector2 LastSwiperDirection => _swiper.LastDirection;

        public override void Init(LevelConfig.Model info)
        {
            model = info;
            _swiper.Init(LevelCamera);
            _wormSpawner.Init(this, _swiper);
            _targetsSpawner.Init(this);

            AddScore(0);
            onInit?.Invoke();
        }

        public override void StartLevel()
        {
            timer = StartCoroutine(TimerToEnd(false));
            _swiper.Activate();
            onStart?.Invoke();
        }

        public override void FinishLevel(bool result)
        {
            if (timer != null)
                StopCoroutine(timer);

            if (result)
                Sound.SoundManager.Instance.MakeSound(SoundType.DoneLevel);

            onFinish?.Invoke(result);
        }

        public void AddScore(int value)
        {
            // With _scoreToWin at 3, three hits of 1 take it to 0 and call FinishLevel(true);
            // AddScore(0) in Init only draws the initial value.
            _scoreToWin -= value;
            _scoreText.text = _scoreToWin.ToString();

            if (_scoreToWin == 0)
                FinishLevel(true);
        }
    }
}
