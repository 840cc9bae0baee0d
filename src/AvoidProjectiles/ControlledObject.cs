/*
 * Player avatar for the projectile level: it follows the cursor once the level starts, stops on
 * finish, and reports a loss when it touches a Projectile or LoseZone trigger.
 */
using MiniGameTools;
using UnityEngine;

namespace AvoidProjectiles
{
    public class ControlledObject : MonoBehaviour
    {
        [SerializeField] private CursorFollower _follower;
        [SerializeField] private Collider2D _collider;

        private AvoidProjectilesController _avoidProjectilesController;

        public void Init(AvoidProjectilesController avoidProjectilesController, Camera camera)
        {
            _avoidProjectilesController = avoidProjectilesController;
            _avoidProjectilesController.SubscribeToStart(Activate);
            _avoidProjectilesController.SubscribeToFinish(Deactivate);

            _follower.Init(camera, transform);
        }

        public void Activate()
        {
            _collider.enabled = true;
            _follower.Activate();
        }

        /// <summary>
        /// The optional bool lets this method match the finish event's Action&lt;bool&gt;; its
        /// value is ignored, and the disabled collider ends further hit checks.
        /// </summary>
        public void Deactivate(bool result = false)
        {
            _collider.enabled = false;
            _follower.Deactivate();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("Projectile") || other.CompareTag("LoseZone"))
                _avoidProjectilesController.FinishLevel(false);
        }
    }
}
