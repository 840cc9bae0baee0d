/*
 * Turns toward its target each frame while the level runs and launches projectiles the spawner
 * gives it.
 */
using System.Collections;
using UnityEngine;

namespace AvoidProjectiles
{
    public class Turrel : MonoBehaviour
    {
        [SerializeField] private Transform _spawnTransform;

        private Coroutine _rotateCoroutine;
        private Transform _target;

        public void Init(AvoidProjectilesController avoidProjectilesController, Transform target)
        {
            _target = target;
            avoidProjectilesController.SubscribeToStart(Activate);
            avoidProjectilesController.SubscribeToFinish(Deactivate);
        }

        public void Activate()
        {
            _rotateCoroutine = StartCoroutine(RotateToTarget());
        }

        public void Deactivate(bool result)
        {
            StopCoroutine(_rotateCoroutine);
        }

        public void Shoot(GameObject projectile, float speed)
        {
            // Aims from the spawn point, not the turret pivot, at the target's current position;
            // the Vector2 cast below sets the projectile's z to 0.
            Vector3 direction = (_target.position - _spawnTransform.position).normalized;
            projectile.transform.position = (Vector2)_spawnTransform.position;
            projectile.GetComponent<Rigidbody2D>().AddForce(direction * speed);
        }

        private IEnumerator RotateToTarget()
        {
            while (true)
            {
                Vector3 direction = (_target.position - transform.position).normalized;
                float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                // Atan2 gives the aim angle in degrees, offset by 90: a target straight to the
                // right (angle 0) yields a z rotation of 90.
                transform.rotation = Quaternion.Euler(0f, 0f, 90 + angle);
                yield return null;
            }
        }
    }
}
