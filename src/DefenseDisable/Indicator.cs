/*
 * A light that shows an on or off color through its own copy of a material and reports its state
 * through IsActive.
 */
using UnityEngine;

namespace DefenseDisable
{
    public class Indicator : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private Material _materialPrefab;

        [SerializeField] private Color _colorOn;
        [SerializeField] private Color _colorOff;

        private Material _material;

        public bool IsActive { get; private set; }

        public void Init()
        {
            // Copying the prefab material means color changes on this sprite do not reach other
            // objects that share the prefab.
            _material = new Material(_materialPrefab);
            _spriteRenderer.material = _material;
            // Every indicator starts on, and the puzzle is won by turning them all off.
            ChangeIndicator(true);
        }

        public void ChangeIndicator(bool isActive)
        {
            IsActive = isActive;
            _material.SetColor("_ColorOverlay", IsActive ? _colorOn : _colorOff);
        }
    }

}
