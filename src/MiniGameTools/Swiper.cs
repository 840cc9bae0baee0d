/*
 * Turns mouse drags on physics objects in chosen layers into forces. Activate starts a per-frame
 * coroutine. It picks a target under the cursor on press, then ends the gesture on release or as
 * soon as the cursor has moved _maxSwapDistance in world units. Swipe then compares the cursor's
 * travel with the target's own movement to choose a power and direction. It pushes the target's
 * Rigidbody2D and notifies subscribers. Init has to supply the camera before Activate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGameTools
{
    public class Swiper : MonoBehaviour
    {
        [SerializeField] private LayerMask _detectLayer;
        /// <summary>
        /// When on, GetTarget skips every object in _ignoreObjects; this class only ever adds to
        /// that list.
        /// </summary>
        [SerializeField] private bool _ignoreAfterFirstSwipe;

        [Header("Hit Power")]
        [SerializeField] private float _minHitPower;
        [SerializeField] private float _maxHitPower;
        [SerializeField] private float _minSwapDistance;
        [SerializeField] private float _maxSwapDistance;

        [Header("Direciton")] 
        [SerializeField] private float _minDegDifference;
        /// <summary>
        /// A tap or a refused direction can instead push the target back at minimum power, against
        /// the way it moved.
        /// </summary>
        [SerializeField] private bool _swipeBackOnTap;
        [SerializeField] private bool _swipekBackOnWrongDireciton;
        /// <summary>
        /// When on, downward swipes are refused and every other swipe skips the angle test.
        /// </summary>
        [SerializeField] private bool _blockSwipeDown;
        
        private Camera _camera;
        private Transform _currentTarget;
        private Vector2 _touchCursorPosition;
        private Vector2 _upCursorPositon;
        private Vector2 _touchTargetPositon;
        private Vector2 _upTargetPosition;
        private Coroutine _mouseInputHandlerCoroutine;
        private Action _onSwipe;
        private bool _isDragStarted;
        private List<GameObject> _ignoreObjects = new List<GameObject>();
        
        public Vector2 LastDirection { get; private set; }

        public void Init(Camera camera)
        {
            _camera = camera;
        }

        public void Activate()
        {
            // The null check keeps a single handler running; Deactivate clears the handle so
            // Activate can start it again.
            if (_mouseInputHandlerCoroutine == null)
            {
                _mouseInputHandlerCoroutine = StartCoroutine(MouseInputHandler());
            }
        }

        public void Deactivate()
        {
            if (_mouseInputHandlerCoroutine != null)
            {
                StopCoroutine(_mouseInputHandlerCoroutine);
                _mouseInputHandlerCoroutine = null;
            }
        }

        public void SubscribeOnSwipe(Action action)
        {
            // Delegates combine, so adding the same action twice makes it run twice per swipe.
            _onSwipe += action;
        }
        
        public void UnsubscribeToSwipeEnd(Action action)
        {
            _onSwipe -= action;
        }

        private IEnumerator MouseInputHandler()
        {
            while (true)
            {
                if (_isDragStarted)
                {
                    Vector3 oldWorldPosotion = _camera.ScreenToWorldPoint(_touchCursorPosition);
                    Vector3 currentWorldPosition = _camera.ScreenToWorldPoint(Input.mousePosition);
                    // Distance is measured from where the press began; reaching the maximum ends
                    // the drag at once, so a long drag gets full power without waiting for
                    // release.
                    if (Vector2.Distance(oldWorldPosotion, currentWorldPosition) >= _maxSwapDistance)
                    {
                        _upCursorPositon = Input.mousePosition;
                        _upTargetPosition = _currentTarget.position;
                        _isDragStarted = false;
                        Swipe();
                    }
                }

                // A press is read only when no drag is active, and a release only ends an active
                // drag. A release after the early end above is ignored.
                if (!_isDragStarted && Input.GetMouseButtonDown(0))
                {
                    GameObject target = GetTarget();
                    if (target != null)
                    {
                        _currentTarget = target.transform;
                        _touchCursorPosition = Input.mousePosition;
                        _touchTargetPositon = _currentTarget.position;
                        _isDragStarted = true;
                    }
                }                
                else if (_isDragStarted && Input.GetMouseButtonUp(0))
                {
                    _upCursorPositon = Input.mousePosition;
                    _upTargetPosition = _currentTarget.position;
                    _isDragStarted = false;
                    Swipe();
                }
                yield return null;
            }
        }

        private GameObject GetTarget()
        {
            // A 0.01-long ray from the cursor's world point works as a point test against
            // _detectLayer.
            RaycastHit2D hit = Physics2D.Raycast(_camera.ScreenToWorldPoint(Input.mousePosition), Vector2.up, 0.01f, _detectLayer);
            // && binds tighter than ||: with the option off any hit counts, and with it on only
            // hits not already in _ignoreObjects count.
            if (hit.transform && !_ignoreAfterFirstSwipe ||
                hit.transform && _ignoreAfterFirstSwipe && !_ignoreObjects.Contains(hit.transform.gameObject))
            {
                return hit.transform.gameObject;
            }

            return null;
        }

        private void Swipe()
        {
            Vector3 touchedPosotion = _camera.ScreenToWorldPoint(_touchCursorPosition);
            Vector3 releasedPosition =  _camera.ScreenToWorldPoint(_upCursorPositon);
            touchedPosotion.z = releasedPosition.z = transform.position.z;
            float swipeDistance = Vector2.Distance(touchedPosotion, releasedPosition);
            var hitPower = 0f;
            
            // How the target itself moved during the gesture; zero when it did not move.
            Vector2 currentDirecton = (_upTargetPosition - _touchTargetPositon).normalized;
            Vector2 swipeDirection = new Vector2();
            
            // For a short tap on a target that moved, it is sent back toward its press-time
            // position at minimum power; e.g. moved from (0,0) to (0,1) gives direction (0,-1).
            if (_swipeBackOnTap && swipeDistance < _minSwapDistance && currentDirecton != Vector2.zero)
            {
                hitPower = _minHitPower;
                swipeDirection = (_touchTargetPositon - _upTargetPosition).normalized;
            }
            else if (swipeDistance >= _minSwapDistance)
            {
                // Follows the cursor's world-space travel.
                swipeDirection = (releasedPosition - touchedPosotion).normalized;
                if (CanUseSwipeDirection(swipeDirection, currentDirecton))
                {
                    hitPower = CalculateHitPower(swipeDistance);
                }
                else if(_swipekBackOnWrongDireciton)
                {
                    hitPower = _minHitPower;
                    swipeDirection = (_touchTargetPositon - _upTargetPosition).normalized;
                }
            }

            // Power stays 0 in several cases: a short tap when push-back is off, a tap when the
            // target did not move, or a refused direction when push-back is off. In each, no force
            // or event happens. A force needs a Rigidbody2D on the target.
            if (hitPower != 0f)
            {
                _currentTarget.GetComponent<Rigidbody2D>().AddForce(hitPower * swipeDirection);
                LastDirection = swipeDirection;
                // With _ignoreAfterFirstSwipe set, only a swipe that gives force locks the object.
                if (_ignoreAfterFirstSwipe)
                {
                    _ignoreObjects.Add(_currentTarget.gameObject);
                }
                _onSwipe?.Invoke();
            }
        }

        private float CalculateHitPower(float swipeDistance)
        {
            // Linear in the cursor's travel, capped at 1; e.g. powers 2 to 10 with a max distance
            // of 4: travel 1 gives 0.25 and power 4, and travel 6 gives 10.
            float powerPercent = swipeDistance / _maxSwapDistance;
            powerPercent = powerPercent > 1 ? 1 : powerPercent;
            return _minHitPower + powerPercent * (_maxHitPower - _minHitPower);
        }

        private bool CanUseSwipeDirection(Vector2 swipeDireciton, Vector2 targerDirection)
        {
            // Order matters here. A target that did not move accepts any direction when blocking
            // is off. With blocking on, only swipes with y < 0 are refused. Otherwise the swipe
            // must differ from the target's movement by more than _minDegDifference; e.g. at 30, a
            // 90-degree turn passes but a 20-degree one does not.
            if (targerDirection == Vector2.zero && !_blockSwipeDown)
            {
                return true;
            }
            if (_blockSwipeDown && swipeDireciton.y < 0)
            {
                return false;
            }
            if (_blockSwipeDown)
            {
                return true;
            }
            return Vector2.Angle(targerDirection, swipeDireciton) > _minDegDifference;
        }
    }
}
