/*
 * A clickable grid cell that shows a symbol, flashes a lighter color for 0.2 s and sends its grid
 * key to subscribers when pressed. Init sets the symbol, colors and name and leaves the tile not
 * clickable. AllowClick and ForbidClick add or remove a click handler and switch whether a press
 * also flashes the tile.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Assets.Minigames.Reminder.Scripts
{
    public class Tile : MonoBehaviour
    {
        private Vector2 _keyPosition;

        private Action<Vector2> onTileClick;

        [SerializeField] private TMP_Text _simbol;

        [SerializeField] private Color _baseColor;
        [SerializeField] private Color _blinkColor;
        private SpriteRenderer _spriteRenderer;
        private bool _isClickable;

        private void OnMouseDown()
        {
            // The event fires whether or not the tile is clickable, but only subscribed handlers
            // hear it, and the flag gates only the flash.
            onTileClick?.Invoke(_keyPosition);

            if(_isClickable)
            {
                Blink();
            }
        }

        public void Init(Vector2 keyPosition, string simbol)
        {
            _simbol.text = simbol;
            _isClickable = false;
            _spriteRenderer = transform.GetComponent<SpriteRenderer>();
            // These fixed colors replace whatever the inspector held in both fields.
            _baseColor = new Color(44f / 255f, 115f / 255f, 83f / 255f);
            _blinkColor = new Color(66f / 255f, 178f / 255f, 128f / 255f);
            _spriteRenderer.color = _baseColor;
            _keyPosition = keyPosition;
            // The object name joins the two key parts, so key (1, 2) gives Tile12.
            name = string.Format("Tile{0}{1}", keyPosition.x, keyPosition.y);
        }

        /// <summary>
        /// Each call adds one subscription, and ForbidClick removes one.
        /// </summary>
        public void AllowClick(Action<Vector2> action)
        {
            _isClickable = true;
            onTileClick += action;
        }

        public void ForbidClick(Action<Vector2> action)
        {
            _isClickable = false;
            onTileClick -= action;
        }

        public void Blink()
        {
            Sound.SoundManager.Instance.MakeSound(SoundType.UIClick);
            StartCoroutine(BlinkCor());
        }

        private IEnumerator BlinkCor()
        {
            _spriteRenderer.color = _blinkColor;
            yield return new WaitForSeconds(0.2f);
            _spriteRenderer.color = _baseColor;
        }

        public Vector2 GetKeyPosition() => _keyPosition;
    }
}
