// Stand-in for the flash-animation runtime's FlText: keeps the text, font size and anchor set; draws nothing.
using UnityEngine;

namespace MELVEFEN.Main
{
    public class FlText : FlObject
    {
        public string Text { get; private set; }

        public int FontSize { get; private set; }

        public TextAnchor Anchor { get; private set; }

        public TextMesh MainTextMesh
        {
            get { return GameObject.GetComponent<TextMesh>() ?? GameObject.AddComponent<TextMesh>(); }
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
