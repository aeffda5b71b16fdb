// Stand-in for the flash-animation runtime's FlText: a text of a flash animation; nothing is drawn, so what is set is not kept.
using UnityEngine;

namespace MELVEFEN.Main
{
    public class FlText : FlObject
    {
        public TextMesh MainTextMesh
        {
            get { return GameObject.GetComponent<TextMesh>() ?? GameObject.AddComponent<TextMesh>(); }
        }

        public void SetText(string text)
        {
        }

        public void SetTextFontSize(int fontSize)
        {
        }

        public void SetTextAnchor(TextAnchor anchor)
        {
        }
    }
}
