/*
 * Draws one user's link from its own position to a point just below the wifi, colours the user
 * green if it is the necessary one and cyan otherwise, and exposes the link ends for the swipe
 * test. RemoveLine empties the link and greys the user.
 */
using UnityEngine;
using TMPro;

namespace Assets.Minigames.NetClearing.Scripts
{
    public class User : MonoBehaviour
    {
        [SerializeField] private TMP_Text _userName;
        private LineRenderer _lineRenderer;
        private bool _isNecessary;
        private SpriteRenderer _spriteRenderer;

        public void Init(Vector2 wifiPos, string name, bool isNecessary = false)
        {
            // The link ends 0.6 units below the wifi position. GetLineStart and GetLineEnd read
            // these same points, so the tested segment is the drawn one.
            wifiPos.y -= 0.6f;

            _lineRenderer = GetComponent<LineRenderer>();
            _lineRenderer.SetPosition(0, (Vector2)transform.position);
            _lineRenderer.SetPosition(1, wifiPos);
            _isNecessary = isNecessary;
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _userName.text = name;

            if (_isNecessary)
            {
                _spriteRenderer.color = Color.green;
            }
            else
            {
                _spriteRenderer.color = Color.cyan;
            }
        }

        public bool GetIsNecessary()
        {
            return _isNecessary;
        }

        public Vector2 GetLineStart()
        {
            return _lineRenderer.GetPosition(0);
        }

        public Vector2 GetLineEnd()
        {
            return _lineRenderer.GetPosition(1);
        }

        public void RemoveLine()
        {
            _lineRenderer.positionCount = 0;
            _spriteRenderer.color = Color.grey;
        }
    }
}
