/*
 * Lets the player hide the virus. Pressing it notifies the subscriber, greys it and freezes its
 * animation; releasing it notifies again, restores white and restores the speed saved in Init.
 */
using System;
using UnityEngine;

namespace Assets.Minigames.HideAndHack.Scripts
{
    public class Virus : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer _spriteRender;
        private Action MouseDown;
        private Action MouseUp;

        private Animator _animator;
        private float _animatorSpeed;

        public void Init()
        {
            _animator = GetComponent<Animator>();
            // OnMouseUp restores the speed read here, so Init must run before the first release.
            _animatorSpeed = _animator.speed;
        }

        public void SubscribeActions(Action mouseDown, Action mouseUp)
        {
            MouseDown += mouseDown;
            MouseUp += mouseUp;
        }
        public void UnsubscribeActions(Action mouseDown, Action mouseUp)
        {
            MouseDown -= mouseDown;
            MouseUp -= mouseUp;
        }

        public void ChangeAnimationSpeed(float speed)
        {
            _animator.speed = speed;
        }

        private void OnMouseDown()
        {
            MouseDown?.Invoke();
            // Lerp clamps t to 0..1, so a t of 2 sets the colour fully to grey.
            _spriteRender.color = Color.Lerp(_spriteRender.color, Color.gray, 2f);
            ChangeAnimationSpeed(0);
        }

        private void OnMouseUp()
        {
            MouseUp?.Invoke();
            _spriteRender.color = Color.Lerp(_spriteRender.color, Color.white, 2f);
            ChangeAnimationSpeed(_animatorSpeed);
        }
    }
}
