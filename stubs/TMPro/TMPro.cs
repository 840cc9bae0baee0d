// Stand-in for TextMeshPro: text components that keep their text and colour.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";

        public string text
        {
            get => m_text;
            set => m_text = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
