/*
 * Keeps the object drifting around its starting position. It tweens to a random point within plus
 * or minus moveOffset on each axis, on a repeating interval.
 */
using UnityEngine;
using DG.Tweening;

public class FloatingObject : MonoBehaviour
{
    [SerializeField] private float _movementTime = 3;
    private Vector2 defaultPos;
    [SerializeField] private Vector2 moveOffset;
    private Transform _transform;

    void Start()
    {
        _transform = transform;
        defaultPos = _transform.position;
        // The interval is chosen once per object and is 0.1 to 1 second shorter than a tween. Each
        // new move therefore starts before the previous tween has ended.
        InvokeRepeating("MoveToRandomDir", 0, _movementTime - UnityEngine.Random.Range(0.1f, 1));
    }

    private void MoveToRandomDir()
    {
        _transform.DOMove(new Vector2(UnityEngine.Random.Range(-moveOffset.x, moveOffset.x), UnityEngine.Random.Range(-moveOffset.y, moveOffset.y))+defaultPos, _movementTime);
    }
}
