using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Assets.Minigames.ZipShaker.Scripts
{
    /// <summary>
    /// A file that drops out of the shaken archive.
    /// </summary>
    public class File : MonoBehaviour
    {
        [SerializeField] private TMP_Text _nameText;

        private float _moveDuration;

        public void Init(string name, Vector2 direction)
        {
            Sound.SoundManager.Instance.MakeSound(SoundType.BounceClick);
            _nameText.text = name;
            _moveDuration = 1.5f;
            // DOMove targets an absolute world position, so the direction is added to where the
            // file starts.
            transform.DOMove((Vector2)transform.position + direction, _moveDuration);
        }
    }
}
