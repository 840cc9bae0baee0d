/*
 * Drags a target transform in 2D with the left mouse button. Init supplies the camera and target
 * and must run before Activate, because the input loop reads both. Activate starts a per-frame
 * input loop. When the button is pressed over the target, or anywhere if so configured, the loop
 * records the cursor and target world positions and starts a follow coroutine; on release it stops
 * that coroutine. Deactivate stops both coroutines and clears the drag flag.
 */
using System.Collections;
using UnityEngine;


namespace MiniGameTools
{
    public class CursorFollower : MonoBehaviour
    {
        [SerializeField]
        private FollowType _followType;
        [SerializeField]
        private bool _startFollowFromAnyPosition;

        [Header("Simple Move Settings")]
        [SerializeField]
        private bool _aligmentToCenter;

        [Header("Smooth Move Settings")]
        [SerializeField]
        private float _smoothMoveSpeed;

        private Vector2 _startDragCursorPositon;
        private Vector2 _startDragTargetPosition;

        private Coroutine _mouseInputHandlerCoroutine;
        private Coroutine _followCoroutine;

        private Camera _camera;
        private Transform _target;

        /// <summary>
        /// Set by a qualifying press and cleared on release, so a button-up without a matching
        /// press does nothing.
        /// </summary>
        private bool _isDragStarted;

        public void Init(Camera camera, Transform target)
        {
            _camera = camera;
            _target = target;
            _isDragStarted = false;
        }

        public void Activate()
        {
            _mouseInputHandlerCoroutine = StartCoroutine(MouseInputHandler());
        }

        public void Deactivate()
        {
            if (_mouseInputHandlerCoroutine != null)
            {
                StopCoroutine(_mouseInputHandlerCoroutine);
            }

            if (_followCoroutine != null)
            {
                StopCoroutine(_followCoroutine);
            }

            _isDragStarted = false;
        }

        private IEnumerator MouseInputHandler()
        {
            while (true)
            {
                if (Input.GetMouseButtonDown(0) && CheckTarget())
                {
                    _startDragCursorPositon = _camera.ScreenToWorldPoint(Input.mousePosition);
                    _startDragTargetPosition = _target.position;

                    _followCoroutine = StartCoroutine(Follow());
                    _isDragStarted = true;
                }
                else if (_isDragStarted && Input.GetMouseButtonUp(0))
                {
                    if (_followCoroutine != null)
                    {
                        StopCoroutine(_followCoroutine);
                    }

                    _isDragStarted = false;
                }
                yield return null;
            }
        }

        private bool CheckTarget()
        {
            if (_startFollowFromAnyPosition)
                return true;

            Vector2 direction = Vector2.up;
            Vector2 currentPos = _camera.ScreenToWorldPoint(Input.mousePosition);

            // The 0.01-unit ray from the cursor point acts as a point test, and the check passes
            // only when the hit's transform is the target itself.
            RaycastHit2D ray = Physics2D.Raycast(currentPos, direction, 0.01f);

            return ray.transform == _target;
        }

        private IEnumerator Follow()
        {
            if (_followType == FollowType.None)
            {
                yield break;
            }

            // Follow types other than Simple and Lerp leave moveTarget null, so the loop keeps
            // running but moves nothing until it is stopped.
            var moveTarget = _followType == FollowType.Simple
                ? (System.Action)SimpleMove
                : _followType == FollowType.Lerp
                    ? (System.Action)InterpolateMove
                    : null;

            while (true)
            {
                moveTarget?.Invoke();
                yield return null;
            }
        }

        private void SimpleMove()
        {
            Vector2 currentCursorPosition = _camera.ScreenToWorldPoint(Input.mousePosition);
            // Without center alignment the grab offset is kept: with the target at (1,1) and the
            // press at (2,1), a cursor at (3,2) puts the target at (2,2).
            Vector2 newTargetPosition = _aligmentToCenter
                ? currentCursorPosition
                : _startDragTargetPosition + (currentCursorPosition - _startDragCursorPositon);

            // Assigning a Vector2 to the position sets the target's z to 0.
            _target.position = newTargetPosition;
        }

        private void InterpolateMove()
        {
            Vector2 currentCursorPosition = _camera.ScreenToWorldPoint(Input.mousePosition);
            // The factor is speed times frame time, so speed 10 at 60 fps closes about a sixth of
            // the remaining gap each frame; Lerp clamps factors above 1, which snaps the target to
            // the cursor.
            Vector2 newTargetPosition = Vector2.Lerp(
                _target.position, currentCursorPosition, _smoothMoveSpeed * Time.deltaTime);

            _target.position = newTargetPosition;
        }
    }
}
