/*
 * Sweeps toward the end x, wraps back to the start x, and reports a catch when hacking is on and
 * its position lies inside the virus bounds. StartMoving adds the callback and starts the sweep. A
 * catch stops both the sweep and hacking before reporting false.
 */
using System;
using UnityEngine;
using Sound;

namespace Assets.Minigames.HideAndHack.Scripts
{
    public class Scaner : MonoBehaviour
    {
        private Action<bool> OnVirusCaught;
        private float _speed;
        private float _startPosition;
        private float _endPosition;
        private Bounds _virusBounds;
        private bool _isHacking;
        private bool _isHackingStart;
        public void Init(
            float start,
            float end,
            Bounds virusBounds,
            float speed
        )
        {
            _isHackingStart = false;
            _isHacking = false;
            _startPosition = start;
            _endPosition = end;
            _virusBounds = virusBounds;
            _speed = speed;
            print(_virusBounds);
        }

        public void StartMoving(Action<bool> onVirusCaught)
        {
            // Because this uses +=, each call adds another copy of the callback.
            OnVirusCaught += onVirusCaught;
            _isHackingStart = true;
        }

        public void ChangeIsHacking(bool isHacking)
        {
            _isHacking = isHacking;
        }

        private void VirusCaught()
        {
            SoundManager.Instance.MakeSound(SoundType.BadBeap);
            _isHackingStart = false;
            _isHacking = false;
            OnVirusCaught?.Invoke(false);
        }

        private void Update()
        {
            if (_isHackingStart)
            {
                // The target is Vector3.right times the end x, so y and z also move toward 0.
                transform.position = Vector3.MoveTowards(
                    transform.position,
                    Vector3.right * _endPosition,
                    _speed * Time.deltaTime
                );
            }
            // The wrap and catch checks run even while the sweep is stopped.
            if (transform.position.x >= _endPosition)
            {
                transform.position = Vector3.right * _startPosition;
            }
            if (_isHacking && _virusBounds.Contains(transform.position))
            {
                VirusCaught();
            }
        }

    }
}
