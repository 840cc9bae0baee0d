/*
 * Moves a sprite toward a target point each frame and, once it is marked correct, reports a
 * release inside a basket. Init must run before any drop, because it supplies the speed, the
 * basket test and the drop callback. SetMovePoint changes the target, and SetCorrect recolours the
 * sprite and allows drops to count.
 */
using UnityEngine;
using UnityEngine.Events;

namespace StealPasswordPackage
{
    public class Package : MonoBehaviour
    {
        /// <summary>
        /// The target starts at (1,1), but speed stays zero until Init, so the sprite does not move
        /// before then.
        /// </summary>
        private Vector2 movePoint = Vector2.one;
        private SpriteRenderer leftContainer;
        private SpriteRenderer rightContainer;
        private float speed;
        
        private Transform _transform;
        private bool isCorrect = false;
        [SerializeField] SpriteRenderer spriteRenderer;
        [SerializeField] private Color correctColor;

        [SerializeField] MiniGameTools.DragDrop _dragNDrop;

        public delegate bool IsInBasket(Vector2 pos);
        IsInBasket isInBasket;
        UnityAction onBasketDrop;

        void Start()
        {
            _transform = transform;
        }
        private void Update()
        {
            Move();
        }

        public void Init(float _speed, IsInBasket _isInBasket, UnityAction _onBasketDrop)
        {
            speed = _speed;
            _dragNDrop.onMouseUp.AddListener(OnDrop);
            isInBasket = _isInBasket;
            onBasketDrop = _onBasketDrop;
        }
        
        public void SetMovePoint(Vector2 tMovePoint)
        {
            movePoint = tMovePoint;
        }

        private void Move()
        {
            // MoveTowards caps each step at speed times deltaTime and stops exactly on the point.
            // For example, speed 2 at 60 fps moves about 0.033 units per frame.
            _transform.position = Vector2.MoveTowards(_transform.position, movePoint, speed * Time.deltaTime);
        }

        public void SetCorrect()
        {
            isCorrect = true;
            spriteRenderer.color = correctColor;
        }
        private void OnDrop(Vector2 pos)
        {
            // Releases of packages that have not been marked correct are ignored.
            if (!isCorrect)
            {
                return;
            }
            if(isInBasket(pos))
            {
                onBasketDrop?.Invoke();
                // Turns off the drag object's collider after a successful basket drop.
                _dragNDrop.GetComponent<Collider2D>().enabled = false;
            }
        }
    }
}
