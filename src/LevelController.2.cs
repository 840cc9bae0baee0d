using Sound;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base class for different minigames. Init(), StartLevel(), FinishLevel(result).
/// Can use methods SubscribeToStart(), SubscribeToFinish(result) and others to subscribe to events.
/// </summary>
public abstract class LevelController : MonoBehaviour
{
    /// <summary>
    /// Base lifecycle: Init, then StartLevel, then FinishLevel. Subclasses own the timer coroutine
    /// and stop it on finish.
    /// </summary>
    [Header("Level context")]
    [SerializeField] protected Camera LevelCamera;

    protected LevelConfig.Model model;
    protected Coroutine timer;

    protected System.Action onInit;
    protected System.Action onStart;
    protected System.Action<bool> onFinish;

    public abstract void Init(LevelConfig.Model info);
    public abstract void StartLevel();
    public abstract void FinishLevel(bool result);

    public void SubscribeToInit(System.Action action)
    {
        onInit += action;
    }

    public void SubscribeToStart(System.Action action)
    {
        onStart += action;
    }

    public void SubscribeToFinish(System.Action<bool> action)
    {
        onFinish += action;
    }

    public void UnsubscribeToInti(System.Action action)
    {
        onInit -= action;
    }

    public void UnsubscribeToStart(System.Action action)
    {
        onStart -= action;
    }

    public void UnsubscribeToFinish(System.Action<bool> action)
    {
        onFinish -= action;
    }

    /// <summary>
    /// Waits model.time seconds and then finishes with the given result. Calling FinishLevel first
    /// must stop this timer, or it fires again.
    /// </summary>
    protected IEnumerator TimerToEnd(bool result)
    {
        yield return new WaitForSeconds(model.time);
        FinishLevel(result);
    }
}
