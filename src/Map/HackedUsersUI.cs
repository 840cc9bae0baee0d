/*
 * Rebuilds a scrolling list of UI rows from the shared UsersList each time the object is enabled.
 * It clears the old rows, creates one prefab row per user, and moves the container's bottom edge
 * down so its height covers the rows, spacing and a bottom margin. It then sets the slider from
 * that offset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Map
{
    public class HackedUsersUI : MonoBehaviour
    {
        [SerializeField] private UsersList _list;
        [SerializeField] private Transform _container;
        [SerializeField] private Slider _hackedUsersSlider;
        [SerializeField] private GameObject _prefab;
        [SerializeField] private RectTransform _viewport;

        private float _spacingBetweenNotes = 20f;
        private float _bottomOffset = 50f;

        private void OnEnable()
        {
            ResetContainer();
            Generate();
        }

        private void ResetContainer()
        {
            foreach (Transform child in _container)
            {
                Destroy(child.gameObject);
            }
        }

        private void Generate()
        {
            var transform = _container.GetComponent<RectTransform>();
            // Both vertical offsets are zeroed first, so the size set below starts from a plain
            // stretch and not from the previous run's offset.
            transform.offsetMin = new Vector2(transform.offsetMin.x, 0);
            transform.offsetMax = new Vector2(transform.offsetMax.x, 0);
            // Starts at minus the viewport height, so the result is only how far the content
            // overflows the viewport; e.g. 3 rows 100 high in a 400-high viewport give -400 + 60 +
            // 50 + 300 = 10.
            var containerSize = -_viewport.rect.height + _list.users.Count * _spacingBetweenNotes + _bottomOffset;
            foreach (var user in _list.users)
            {
                var obj = Instantiate(_prefab, _container);
                var userUI = obj.GetComponent<UserUI>();
                userUI.Init(user);
                containerSize += obj.GetComponent<RectTransform>().rect.height;
            }
            transform.offsetMin = new Vector2(transform.offsetMin.x, -containerSize);
            OnHackedUsersScroll(transform.offsetMin);
        }

        public void OnHackedUsersScroll(Vector2 pos)
        {
            // Clamped to 0..1; from Generate, pos.y is minus the container size, so any
            // non-negative size gives 0.
            _hackedUsersSlider.value = Mathf.Clamp01(pos.y);
        }
    }
}
