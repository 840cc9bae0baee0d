using UnityEngine;

/// <summary>
/// Base class for different minigames. Init(), StartLevel(), FinishLevel(result).
/// Can use methods SubscribeToStart(), SubscribeToFinish(result) and others to subscribe to events.
/// </summary>
public abstract partial class LevelController : MonoBehaviour
{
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
}
