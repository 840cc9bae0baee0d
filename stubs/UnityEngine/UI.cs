// Stand-in for UnityEngine.UI and UnityEngine.EventSystems: Graphic (colour), Image (fill and
// sprite), Button (onClick, interactable), Slider (value kept within its range) and an EventSystem
// that never reports the pointer over UI.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private float m_FillAmount = 1f;

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }
    }

    public class Button : Selectable
    {
        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;

        public float maxValue
        {
            get => m_MaxValue;
            set { m_MaxValue = value; this.value = m_Value; }
        }

        public float value
        {
            get => m_Value;
            set => m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        private void OnEnable() => current = this;

        private void OnDisable()
        {
            if (current == this) current = null;
        }

        /// <summary>
        /// Always false in this stub, whereas Unity's EventSystem reports whether the pointer is
        /// over an object its raycasters hit.
        /// </summary>
        public bool IsPointerOverGameObject() => false;
    }
}
