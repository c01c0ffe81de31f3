// Stand-in for Unity's TextMesh, a text in the 3D scene: it holds its text and colour; nothing is drawn.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}
