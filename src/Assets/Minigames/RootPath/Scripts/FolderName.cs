/*
 * A folder label that, when clicked, plays a sound, sends its name to the Init handler and
 * destroys itself, so it can be picked only once. Init also sets its text and starts the wandering
 * movement.
 */
using System;
using UnityEngine;

namespace Assets.Minigames.RootPath.Scripts
{
    public class FolderName : MonoBehaviour
    {
        [SerializeField] private BoxCollider2D _collider;
        private TMPro.TMP_Text folderNameText;
        private Action<string> onNameClick;

        private string _folderName;

        private void OnMouseDown()
        {
            Sound.SoundManager.Instance.MakeSound(SoundType.BounceClick);
            onNameClick?.Invoke(_folderName);
            Destroy(gameObject);
        }

        public void Init(Action<string> action, string name, Bounds bounds)
        {
            folderNameText = GetComponent<TMPro.TMP_Text>();
            onNameClick += action;

            _folderName = name;
            folderNameText.text = _folderName;

            // The width is multiplied by the name length: width 0.5 with "games" gives 2.5.
            _collider.size = new Vector2
            {
                x = _collider.size.x * _folderName.Length,
                y = _collider.size.y
            };

            gameObject.GetComponent<FolderNameMoving>().Init(bounds);
        }
    }
}
