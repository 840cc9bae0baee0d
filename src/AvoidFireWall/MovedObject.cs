/*
 * Drives the player-controlled object of the firewall level. Init subscribes to the controller's
 * start and finish events, picks a random sprite and binds the cursor follower to the camera, then
 * blocks control until the level starts. Entering a LoseZone trigger plays a warning sound and
 * reports a loss; entering Finish reports a win.
 */
using System.Collections.Generic;
using MiniGameTools;
using UnityEngine;

namespace AvoidFireWall
{
    public class MovedObject : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private List<Sprite> _sprites;
        [SerializeField] private CursorFollower _follower;
        [SerializeField] private CircleCollider2D _collider;

        private AvoidFireWallController _avoidFireWallController;

        public void Init(AvoidFireWallController avoidFireWall, Camera camera)
        {
            _avoidFireWallController = avoidFireWall;
            _avoidFireWallController.SubscribeToStart(UnblockControll);
            // The finish event passes a bool that BlockControll does not take, so a lambda drops
            // it; disabling the collider stops later triggers from finishing the level again.
            _avoidFireWallController.SubscribeToFinish(result => BlockControll());

            SetRandomSprite();
            _follower.Init(camera, transform);
            BlockControll();
        }

        public void BlockControll()
        {
            _collider.enabled = false;
            _follower.Deactivate();
        }

        public void UnblockControll()
        {
            _collider.enabled = true;
            _follower.Activate();
        }

        private void SetRandomSprite()
        {
            _spriteRenderer.sprite = _sprites[Random.Range(0, _sprites.Count)];
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag("LoseZone"))
            {
                Sound.SoundManager.Instance.MakeSound(SoundType.BadBeap);
                _avoidFireWallController.FinishLevel(false);
            }
            else if (other.CompareTag("Finish"))
            {
                _avoidFireWallController.FinishLevel(true);
            }
        }
    }
}
