/*
 * Abstract base for a playable level. Subclasses implement Init, StartLevel and FinishLevel and
 * raise onInit, onStart and onFinish, which outside code adds through the Subscribe methods.
 * TimerToEnd counts model.time down each frame and ends the level when it runs out.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract partial class LevelController : MonoBehaviour
{
    public Camera LevelCamera { get; set; }

    protected Action onStart, onInit;
    protected Action<bool> onFinish;
    protected Action<string> setDescription;
    [SerializeField] protected Transform placeholder;

    protected LevelConfig.Model model;
    protected Coroutine timer;

    public float CurrentTime => model.time;

    public bool DontFinishAfterTimeEnd { get; set; }

    public abstract void Init(LevelConfig.Model m);
    public abstract void StartLevel();
    public abstract void FinishLevel(bool result);

    public virtual void SubscribeToStart(Action callback)
    {
        onStart += callback;
    }

    public virtual void SubscribeToInit(Action callback)
    {
        onInit += callback;
    }

    public virtual void SubscribeToFinish(Action<bool> callback)
    {
        onFinish += callback;
    }

    /// <summary>
    /// Run as a coroutine after Init has set model. It decrements model.time in place, so
    /// CurrentTime reports the time left. For example, a time of 120 ends after about 120 seconds
    /// of scaled time and calls FinishLevel(isWinOnTimerOff), unless DontFinishAfterTimeEnd is set.
    /// </summary>
    public virtual IEnumerator TimerToEnd(bool isWinOnTimerOff = false)
    {
        while (model.time > 0)
        {
            model.time -= Time.deltaTime;
            yield return null;
        }
        if(!DontFinishAfterTimeEnd)
            FinishLevel(isWinOnTimerOff);
    }

    [ContextMenu("Start Level")]
    public void StartEditorLevel()
    {
        // Editor shortcut using an otherwise empty model with 120 seconds.
        Init(new LevelConfig.Model { time = 120});
        StartLevel();
    }
}
