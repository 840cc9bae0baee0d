/*
 * A target that moves horizontally at a fixed velocity with a text label and destroys itself when
 * it leaves the view.
 */
using UnityEngine;

namespace BackWormShooter
{
    public class MovingTarget : MonoBehaviour
    {
        [SerializeField] private Rigidbody2D _rigidbody;
        [SerializeField] private TextMesh _textMesh;

        /// <summary>
        /// Set only once the renderer has been seen, so a target spawned off-screen is not
        /// destroyed before it enters view.
        /// </summary>
        private bool _canDestroy;

        public void Activate(float speed, string text)
        {
            _canDestroy = false;
            _rigidbody.velocity = speed * Time.timeScale * Vector2.right;
            _textMesh.text = text;
        }

        public void Deactivate()
        {
            _rigidbody.velocity = Vector2.zero;
        }

        private void OnBecameVisible()
        {
            _canDestroy = true;
        }

        private void OnBecameInvisible()
        {
            if (_canDestroy)
                Destroy(gameObject);
        }
    }
}
