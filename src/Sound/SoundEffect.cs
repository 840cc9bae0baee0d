/*
 * After SetInfo, waits the given number of real-time seconds, unaffected by time scale, then
 * passes its own GameObject to the stored callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Sound
{
    public class SoundEffect : MonoBehaviour
    {

        UnityAction<GameObject> _onDestroy;

        public void SetInfo(float timeToDestroy, UnityAction<GameObject> onDestroy)
        {
            _onDestroy = onDestroy;
            StartCoroutine(DestroyWithDelay(timeToDestroy));
        }

        private IEnumerator DestroyWithDelay(float delay)
        {

            yield return new WaitForSecondsRealtime(delay);
            _onDestroy?.Invoke(gameObject);
        }
    }
}
