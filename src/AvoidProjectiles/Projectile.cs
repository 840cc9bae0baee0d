/*
 * Spins a projectile around its z axis at _rotateSpeed degrees per second, scaled by frame time,
 * between Activate and Deactivate; movement itself comes from the force a turret applies.
 */
using System.Collections;
using UnityEngine;

namespace AvoidProjectiles
{
    public class Projectile : MonoBehaviour
    {
        [SerializeField] private float _rotateSpeed;

        private Coroutine _rotateCoroutine;

        public void Activate()
        {
            _rotateCoroutine = StartCoroutine(Rotate());
        }

        public void Deactivate()
        {
            StopCoroutine(_rotateCoroutine);
        }

        private IEnumerator Rotate()
        {
            while (true)
            {
                transform.Rotate(new Vector3(0f, 0f, _rotateSpeed * Time.deltaTime), Space.Self);
                yield return null;
            }
        }
    }
}
