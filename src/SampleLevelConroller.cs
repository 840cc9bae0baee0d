/*
 * A level that is lost by pressing its button: StartLevel hooks the button to FinishLevel(false)
 * and starts the base timer, and FinishLevel raises onFinish and logs the result.
 */
using UnityEngine;
using DG.Tweening;


public class SampleLevelConroller : LevelController
{
    [SerializeField] private CustomButton dontClickButton;

    public override void Init(LevelConfig.Model _model)
    { 
        onInit?.Invoke();
        model = _model;
    }

    public void ClickedButton()
    {
        FinishLevel(false);
    }
    
    public override void StartLevel()
    {
        onStart?.Invoke();
        dontClickButton.onMouseDown.AddListener(ClickedButton);
        StartCoroutine(TimerToEnd(true));
    }
    
    public override void FinishLevel(bool result)
    {
        onFinish?.Invoke(result);
        print(result ? "Win!" : "Game Over!");
    }
}
