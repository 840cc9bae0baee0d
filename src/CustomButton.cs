using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Clickable object that raises onMouseDown when it is pressed.
/// </summary>
public class CustomButton : MonoBehaviour
{
    public UnityEvent onMouseDown = new UnityEvent();

    private void OnMouseDown()
    {
        onMouseDown?.Invoke();
    }
}
