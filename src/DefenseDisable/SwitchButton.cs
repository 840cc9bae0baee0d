/*
 * A two-state switch that, once the level starts, flips its pressed state on each click. It plays
 * the matching On or Off animation and sends the controller the action list for the new state. It
 * subscribes to the controller's start and finish events, which enable and disable its collider
 * and block flag.
 */
using UnityEngine;

namespace DefenseDisable
{
    public class SwitchButton : MonoBehaviour
    {
        [SerializeField] private Animator _animator;

        [SerializeField] private Collider2D _collider;

        private SwitchButtonActions _actions;
        private DefenseDisableController _defenseDisableController;
        private bool _isPressed;

        private bool _block = true;

        public void Init(DefenseDisableController defenseDisableController, SwitchButtonActions actions)
        {
            _defenseDisableController = defenseDisableController;
            _actions = actions;

            // The button stays unclickable until the level start calls Activate.
            _collider.enabled = false;

            _defenseDisableController.SubscribeToStart(Activate);
            _defenseDisableController.SubscribeToFinish(Deactivate);
        }

        public void Activate()
        {
            _collider.enabled = true;
            _block = false;
        }

        /// <summary>
        /// The bool matches the finish callback's argument and is not used.
        /// </summary>
        public void Deactivate(bool result = true)
        {
            _collider.enabled = false;
            _block = true;
        }

        private void OnMouseDown()
        {
            Sound.SoundManager.Instance.MakeSound(SoundType.BounceClick);
            // The click sound plays even when the button is blocked.
            if (_block)
            {
                return;
            }

            if (_isPressed)
            {
                _animator.SetTrigger("Off");
            }
            else
            {
                _animator.SetTrigger("On");
            }
            _isPressed = !_isPressed;
            _defenseDisableController.OnSwitchButtonClick(_actions.GetActions(_isPressed));
        }

        /// <summary>
        /// Flips the state and sends the actions as a click does, but without the animation or the
        /// block check.
        /// </summary>
        public void OnSwitch()
        {
            _isPressed = !_isPressed;
            _defenseDisableController.OnSwitchButtonClick(_actions.GetActions(_isPressed));
        }
    }
}
