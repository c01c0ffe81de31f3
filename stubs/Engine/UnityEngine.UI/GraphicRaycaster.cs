// Stand-in for Unity UI's GraphicRaycaster: lets a canvas take pointer events; clicks here are made by the host.
namespace UnityEngine.UI
{
    public class GraphicRaycaster : MonoBehaviour
    {
    }
}
