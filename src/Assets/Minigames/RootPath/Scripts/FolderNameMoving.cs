/*
 * Makes an object wander. It picks a target up to 5 units away on each axis, moves toward it at
 * one unit per second, and picks a fresh target on the frame after it arrives. Leaving the given
 * bounds negates the target's coordinates, and a collision moves the target away from the other
 * object.
 */
using UnityEngine;

namespace Assets.Minigames.RootPath.Scripts
{
    public class FolderNameMoving : MonoBehaviour
    {
        private bool isPositionSelected;
        private Vector2 _selectePosition;

        private float _speed;
        private Bounds _bounds;

        private Transform _transform;

        public void Init(Bounds bounds)
        {
            _transform = transform;
            _bounds = bounds;
            _speed = 1;
            isPositionSelected = false;
            _selectePosition = Vector2.zero;
            SelectNewPosition();
        }

        private void SelectNewPosition()
        {
            // The target is an absolute world point within ±5 of the current position, so from (2,
            // 1) it lies in x -3..7 and y -4..6.
            float x = Random.Range(_transform.position.x - 5, _transform.position.x + 5);
            float y = Random.Range(_transform.position.y - 5, _transform.position.y + 5);
            _selectePosition = new Vector2(x, y);
            isPositionSelected = true;
        }

        private void CheckBounds()
        {
            if (_transform.position.x >= _bounds.max.x)
            {
                // Negating flips the target across the world axis, not across the bound edge: at x
                // 6, past a max.x of 5, a target x of 8 becomes -8.
                _selectePosition.x *= -1;
            }
            if (_transform.position.x <= _bounds.min.x)
            {
                _selectePosition.x *= -1;
            }
            if (_transform.position.y >= _bounds.max.y)
            {
                _selectePosition.y *= -1;
            }
            if (_transform.position.y <= _bounds.min.y)
            {
                _selectePosition.y *= -1;
            }
        }

        public Vector2 GetSelectedPosition() => _selectePosition;

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // The new target is five times the offset from the other object, used as a world
            // point: self at (1, 0) and the other at the origin give a target of (5, 0).
            _selectePosition = (Vector2)(transform.position - collision.transform.position) * 5;
        }

        private void Update()
        {
            if (isPositionSelected)
            {
                transform.position = Vector3.MoveTowards(transform.position, _selectePosition, _speed * Time.deltaTime);
            }
            else
            {
                SelectNewPosition();
            }

            // MoveTowards lands exactly on the target once it is within one step, so this test
            // then holds and the next Update picks a new target.
            if ((Vector2)transform.position == _selectePosition)
            {
                isPositionSelected = false;
            }
            CheckBounds();
        }
    }
}
