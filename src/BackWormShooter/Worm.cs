/*
 * A worm projectile that waits at the launch point until a swipe activates it. Activation plays
 * the launch sound, enlarges the collider to _sizeAfterSwipe and starts fading the sprite in. When
 * _rotateToDirection is set, it also turns the worm along the last swipe direction. Hitting a
 * MovingTarget hides the target, adds one point to the controller and destroys the worm.
 */
using System.Collections;
using UnityEngine;

namespace BackWormShooter
{
    public class Worm : MonoBehaviour
    {
        [SerializeField] private Rigidbody2D _rigidbody;
        [SerializeField] private BoxCollider2D _collider;
        [SerializeField] private Vector2 _sizeAfterSwipe;
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private bool _rotateToDirection;
        [SerializeField] private float _setAlphaSpeed;

        private BugWormShooterController _bugWormShooterController;
        private bool _canDestroy;

        public void Activate(BugWormShooterController bugWormShooterController)
        {
            Sound.SoundManager.Instance.MakeSound(SoundType.WormLaunch);
            _bugWormShooterController = bugWormShooterController;
            _collider.size = _sizeAfterSwipe;
            StartCoroutine(SetAlpha());


            if (_rotateToDirection)
            {
                Vector2 direction = _bugWormShooterController.LastSwiperDirection;
                float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

                // A swipe to the right (1, 0) gives angle 0 and a z rotation of 180; the position
                // is left unchanged.
                transform.SetPositionAndRotation(transform.position, Quaternion.Euler(0f, 0f, 180 + angle));
            }
        }

        public void Deactivate(bool result = false)
        {
            _rigidbody.velocity = Vector2.zero;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("MovingTarget"))
            {
                other.gameObject.SetActive(false);
                _bugWormShooterController.AddScore(1);
                Destroy(gameObject);
            }
        }

        private void OnBecameInvisible()
        {
            _canDestroy = true;
        }

        private void OnBecameVisible()
        {
            if (_canDestroy)
                Destroy(gameObject);
        }

        private IEnumerator SetAlpha()
        {
            // Alpha grows by _setAlphaSpeed per second until it passes 1; with a speed of 2 and a
            // start of 0 this takes about half a second.
            while (_spriteRenderer.color.a <= 1f)
            {
                Color color = _spriteRenderer.color;
                color.a += _setAlphaSpeed * Time.deltaTime;
                _spriteRenderer.color = color;
                yield return null;
            }
        }
    }
}
