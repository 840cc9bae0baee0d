/*
 * A clickable red button. On each press it plays a click sound, reports whether it is the correct
 * one, and flashes for 0.2 s, green if correct and grey otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Sound;

namespace Assets.Minigames.ManyButtons.Scripts
{
    public class ButtonScript : MonoBehaviour
    {
        private Action<bool> onButtonClick;
        private bool _isCorrect;
        private SpriteRenderer _spriteRenderer;
        private Color _baseColor;
        private Color _pressColor;

        public void Init(bool isCorrect = false)
        {
            _isCorrect = isCorrect;
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _baseColor = Color.red;
            _pressColor = Color.gray;
            // Only the press colour reveals the correct button; all buttons start red.
            if (isCorrect)
            {
                _pressColor = Color.green;
            }
            _spriteRenderer.color = _baseColor;
        }

        public void SubscriveOnAction(Action<bool> action)
        {
            onButtonClick += action;
        }
        public void UnsubscriveFromAction(Action<bool> action)
        {
            onButtonClick -= action;
        }


        private IEnumerator PressCoroutine()
        {
            _spriteRenderer.color = _pressColor;
            yield return new WaitForSeconds(0.2f);
            _spriteRenderer.color = _baseColor;
        }

        private void OnMouseDown()
        {
            // The sound and flash happen even with no subscriber, so clicks before StartLevel or
            // after the finish still give feedback but change nothing.
            SoundManager.Instance.MakeSound(SoundType.UIClick);
            onButtonClick?.Invoke(_isCorrect);
            StartCoroutine(PressCoroutine());
        }

    }
}
