/*
 * Holds one folder's visible label and the name used for matching, reports that name to
 * subscribers when clicked, and animates the highlight and the moves. HashName replaces only the
 * displayed text, so originName keeps the true name through the scramble.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using DG.Tweening;

namespace Assets.Minigames.FindTheRoot.Scripts
{
    public class FolderScript : MonoBehaviour
    {
        [SerializeField] private Transform _transform;

        private Action<string> onFolderClick;
        public TMP_Text folderName;
        public string originName;

        public void Init(string name)
        {
            SetNewName(name);
        }


        public void SubscripeAction(Action<string> action)
        {
            onFolderClick += action;
        }

        public void UnsubscripeAction(Action<string> action)
        {
            onFolderClick -= action;
        }

        /// <summary>
        /// Repeats the character set eight times and picks one random character from each copy,
        /// giving an eight-character label of lowercase letters and digits.
        /// </summary>
        public void HashName()
        {
            folderName.text = new string(Enumerable.Repeat("abcdefghijklmnopqrstuvwxyz0123456789", 8)
                .Select(s => s[UnityEngine.Random.Range(0, s.Length)]).ToArray());
        }

        public void ShuffleStep(float time, Vector2 newFolderPosition)
        {
            StartCoroutine(SmoothLerp(time, newFolderPosition));
        }

        public void ShowFolder(float time)
        {
            StartCoroutine(SmoothShowFolder(time));
        }

        public void SetNewName(string newName)
        {
            originName = newName;
            folderName.text = newName;
        }

        /// <summary>
        /// Lerps over the given time from the current position, then snaps to the target. Assigning
        /// a Vector2 to position sets z to 0.
        /// </summary>
        private IEnumerator SmoothLerp(float time, Vector2 newFolderPosition)
        {
            Vector2 startPosition = _transform.position;
            Vector2 finalPosition = newFolderPosition;

            float elapsedTime = 0;

            while (elapsedTime < time)
            {
                _transform.position = Vector2.Lerp(startPosition, finalPosition, (elapsedTime / time));

                elapsedTime += Time.deltaTime;

                yield return null;
            }
            _transform.position = finalPosition;
        }
        /// <summary>
        /// The second tween reads localScale after the first has had time/2 to finish, so dividing
        /// by 1.5 restores the original scale.
        /// </summary>
        private IEnumerator SmoothShowFolder(float time)
        {
            _transform.DOScale(_transform.localScale * 1.5f, time / 2);
            yield return new WaitForSeconds(time / 2);
            _transform.DOScale(_transform.localScale / 1.5f, time / 2);
        }

        private void OnMouseDown()
        {
            onFolderClick?.Invoke(originName);
        }

    }
}
