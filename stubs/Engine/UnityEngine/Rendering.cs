// Stand-in for the UnityEngine.Rendering namespace, which Test imports and nothing calls.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
    }
}
