/*
 * Runs the minigame where a scanner sweeps across the screen and the player must hold the mouse on
 * the virus whenever the scanner passes. Pressing the virus turns hacking off in the scanner, and
 * releasing it turns hacking back on. The scanner reports a catch by calling FinishLevel with
 * false.
 */
using Sound;
using UnityEngine;

namespace Assets.Minigames.HideAndHack.Scripts
{
    public class HideAndHackController : LevelController
    {
        [SerializeField] private Transform _leftPoint;
        [SerializeField] private Transform _rightPoint;
        [SerializeField] private Virus _virus;
        [SerializeField] private Scaner _scaner;

        private bool _isHacking;

        public override void Init(LevelConfig.Model info)
        {
            _virus.Init();
            // The virus bounds are captured once here, so catches line up only while the virus
            // stays where it was at Init. The scanner sweeps at 5 units per second.
            _scaner.Init(
                _leftPoint.position.x,
                _rightPoint.position.x,
                _virus.GetComponent<SpriteRenderer>().bounds,
                5.0f
            );

            model = info;
            onInit?.Invoke();
        }

        public override void StartLevel()
        {
            // Unlike the other minigames, this one passes true to TimerToEnd.
            timer = StartCoroutine(TimerToEnd(true));
            _isHacking = true;

            _virus.SubscribeActions(StopHacking, StartHacking);
            _scaner.StartMoving(FinishLevel);
            _scaner.ChangeIsHacking(_isHacking);
            onStart?.Invoke();
        }

        public override void FinishLevel(bool result)
        {
            _virus.ChangeAnimationSpeed(0f);
            _virus.UnsubscribeActions(StopHacking, StartHacking);
            if (result) { print("succes"); }
            else { print("fail"); }
            if (timer != null) { StopCoroutine(timer); }
            if (result)
            {
                SoundManager.Instance.MakeSound(SoundType.DoneLevel);
            }
            onFinish?.Invoke(result);
        }

        private void StopHacking()
        {
            _isHacking = false;
            _scaner.ChangeIsHacking(_isHacking);
        }
        private void StartHacking()
        {
            _isHacking = true;
            _scaner.ChangeIsHacking(_isHacking);
        }
    }
}
