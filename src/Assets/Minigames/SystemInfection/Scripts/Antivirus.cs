/*
 * Moves an object along a set direction by four units times a progress value, measured from where
 * it stood when Init ran.
 */
using UnityEngine;

namespace Assets.Minigames.SystemInfection.Scripts
{
    public class Antivirus : MonoBehaviour
    {
        [SerializeField] private Vector2 _direction;

        private Vector2 _startPosition;

        public void Init()
        {
            _startPosition = transform.position;
        }

        public void UpdatePosition(float progress)
        {
            transform.position = _startPosition + _direction * progress * 4;
        }
    }
}
