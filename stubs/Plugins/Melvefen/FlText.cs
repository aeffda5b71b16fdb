// Stand-in for the flash-animation runtime's FlText: keeps the text, font size and anchor set; draws nothing.
using UnityEngine;

namespace MELVEFEN.Main
{
    public class FlText : FlObject
    {
        private TextMesh m_textMesh;

        public string Text { get; private set; }

        public int FontSize { get; private set; }

        public TextAnchor Anchor { get; private set; }

        // The text mesh on the text's object, added when missing.
        public TextMesh MainTextMesh
        {
            get
            {
                if (m_textMesh == null)
                {
                    m_textMesh = GameObject.GetComponent<TextMesh>();
                    if (m_textMesh == null) m_textMesh = GameObject.AddComponent<TextMesh>();
                }
                return m_textMesh;
            }
        }

        public void SetText(string text)
        {
            Text = text;
        }

        public void SetTextFontSize(int fontSize)
        {
            FontSize = fontSize;
        }

        public void SetTextAnchor(TextAnchor anchor)
        {
            Anchor = anchor;
        }
    }
}
