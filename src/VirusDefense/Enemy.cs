/*
 * Steers an enemy toward a target by adding to its Rigidbody2D velocity each frame until it
 * reaches a speed cap. It tells the controller when it touches a Player-tagged trigger and
 * destroys itself after leaving the screen. Activate must come first, because it sets the
 * controller and target and starts the coroutine that Deactivate and the trigger stop.
 */
using System.Collections;
using UnityEngine;

namespace VirusDefense
{
    public class Enemy : MonoBehaviour
    {
        [Header("Components")] 
        [SerializeField] private Rigidbody2D _rigidBody;
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private float _acceleration;

        private VirusDefenseController _virusDefenseController;
        private Coroutine _moveCoroutine;
        private Transform _target;
        private float _speed;
        private bool _canDestroy;

        public void Activate(VirusDefenseController virusDefenseController, Material material, Color color, Transform target, float speed)
        {
            _virusDefenseController = virusDefenseController;
            // Each enemy gets its own copy of the material, so setting _ColorOverlay leaves the
            // shared source unchanged; the copy is destroyed together with the enemy.
            var newMaterial = new Material(material);
            newMaterial.SetColor("_ColorOverlay", color);
            _spriteRenderer.material = newMaterial;
            _target = target;
            _speed = speed;
            _moveCoroutine = StartCoroutine(MoveToTarget());
        }

        public void Deactivate()
        {
            StopCoroutine(_moveCoroutine);
            _rigidBody.velocity = Vector2.zero;
        }


        private IEnumerator MoveToTarget()
        {
            while (true)
            {
                var direction = (Vector2)(_target.position - transform.position).normalized;
                // Speed is measured as |x| + |y|, not as the true length, so the cap is reached at
                // a lower real speed on diagonals; e.g. with a cap of 2, acceleration stops at
                // velocity (1,1).
                if (Mathf.Abs(_rigidBody.velocity.x) + Mathf.Abs(_rigidBody.velocity.y) < _speed)
                {
                    _rigidBody.velocity += direction * _acceleration * Time.deltaTime;
                }
                yield return null;
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Player"))
            {
                StopCoroutine(_moveCoroutine);
                _virusDefenseController.OnEnemyCollide();
            }
        }

        private void OnBecameVisible()
        {
            // Destruction is allowed only after the enemy has been seen, so enemies spawned off
            // screen are not removed before they come into view.
            _canDestroy = true;
        }

        private void OnBecameInvisible()
        {
            if (_canDestroy)
            {
                Destroy(_spriteRenderer.material);
                Destroy(gameObject);
            }
        }
    }
}
