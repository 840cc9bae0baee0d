/*
 * Runs the minigame where the player must find the one correct button in a 4 by 4 grid before time
 * runs out. Wrong presses only play a sound and the game goes on; the correct press ends the level
 * with success.
 */
using Sound;
using UnityEngine;

namespace Assets.Minigames.ManyButtons.Scripts
{
    public class ManyButtonsController : LevelController
    {
        [SerializeField] private ButtonsGridManager _gridManager;
        public override void FinishLevel(bool result)
        {
            if (result) { print("succes"); }
            else { print("fail"); }
            if (timer != null) { StopCoroutine(timer); }
            _gridManager.ForbidButtonsClicking();
            onFinish?.Invoke(result);
        }

        public override void Init(LevelConfig.Model info)
        {
            _gridManager.Init(OnButtonClick, 4, 4, placeholder, true);

            model = info;
            onInit?.Invoke();
        }

        public override void StartLevel()
        {
            timer = StartCoroutine(TimerToEnd());
            _gridManager.AllowButtonsClicking();
            onStart?.Invoke();
        }

        private void OnButtonClick(bool isCorrect)
        {
            if (isCorrect)
            {
                // FinishLevel here plays no sound of its own, so the success sound is made at the
                // click.
                SoundManager.Instance.MakeSound(SoundType.DoneLevel);
                FinishLevel(true);
            }
            else
            {
                SoundManager.Instance.MakeSound(SoundType.BadSound);
                print("glitch");
            }
        }
    }
}
