// Stand-in for TextMesh Pro's UI text: it keeps its text, colour and size; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
        public float fontSize = 36;

        /// <summary>The width the text needs on one line: a full em for a wide (CJK) character, half for others.</summary>
        public float preferredWidth
        {
            get
            {
                float width = 0;
                foreach (char c in text ?? "")
                {
                    width += c > 0x2E80 ? fontSize : fontSize / 2;
                }
                return width;
            }
        }
    }
}
