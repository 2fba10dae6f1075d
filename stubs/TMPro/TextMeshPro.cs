// Stand-in for TextMesh Pro (TMPro): text components hold the text and colour the game sets; nothing is drawn.
// They are UnityEngine.UI.Graphic components, so they bring a RectTransform (Graphic's RequireComponent).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [SerializeField] protected string m_text = string.Empty;

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
