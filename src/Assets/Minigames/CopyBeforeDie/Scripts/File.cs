/*
 * Shows a file's label and takes over its DragDrop press and release events as its own. Init swaps
 * in those event objects, so listeners must be added after Init.
 */
using MiniGameTools;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Minigames.CopyBeforeDie.Scripts
{
    public class File : MonoBehaviour
    {
        [SerializeField] private TMP_Text _nameText;
        private DragDrop _dragDrop;

        public UnityEvent<Vector2> OnMouseDown;
        public UnityEvent<Vector2> OnMouseUp;

        public void Init(string name)
        {
            _nameText.text = name;
            _dragDrop = GetComponent<DragDrop>();
            OnMouseDown = _dragDrop.onMouseDown;
            OnMouseUp = _dragDrop.onMouseUp;
        }
    }
}
