/*
 * Plays a click sound and calls every handler added through Init whenever the object is clicked.
 */
using System;
using UnityEngine;

namespace Assets.Minigames.SystemInfection.Scripts
{
    public class MouseClick : MonoBehaviour
    {
        private Action onMouseClick;
        public void Init(Action action)
        {
            onMouseClick += action;
        }

        private void OnMouseDown()
        {
            Sound.SoundManager.Instance.MakeSound(SoundType.BounceClick);
            onMouseClick?.Invoke();
        }
    }
}
