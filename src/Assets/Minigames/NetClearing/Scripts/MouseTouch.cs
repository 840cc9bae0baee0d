/*
 * Relays press, drag and release on this object's collider to three callbacks as world points from
 * the main camera. The Vector3 result is narrowed to Vector2, which drops z.
 */
using System;
using UnityEngine;

namespace Assets.Minigames.NetClearing.Scripts
{
    public class MouseTouch : MonoBehaviour
    {
        private Action<Vector2> OnStartTouch;
        private Action<Vector2> OnMoveTouch;
        private Action<Vector2> OnEndTouch;
        public void Init(Action<Vector2> onStartTouch, Action<Vector2> onMoveTouch, Action<Vector2> onEndTouch)
        {
            // Because this uses +=, calling Init again adds a second set of callbacks.
            OnStartTouch += onStartTouch;
            OnMoveTouch += onMoveTouch;
            OnEndTouch += onEndTouch;
        }


        private void OnMouseDown()
        {
            OnStartTouch?.Invoke(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }

        private void OnMouseDrag()
        {
            OnMoveTouch?.Invoke(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }

        private void OnMouseUp()
        {
            OnEndTouch?.Invoke(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        }


    }
}
