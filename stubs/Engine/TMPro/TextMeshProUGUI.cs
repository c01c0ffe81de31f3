// Stand-in for TextMesh Pro's UI text: it keeps its text, colour and size; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
        public float fontSize = 36;
    }
}
