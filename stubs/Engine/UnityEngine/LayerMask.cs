// Stands in for UnityEngine.LayerMask: the layer numbers of the project's layer names (Unity's
// built-in layers, and the "Effect" layer the code names, as the first user layer).
namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Effect" };

        /// <summary>The layer of that name, or -1 for a name no layer has.</summary>
        public static int NameToLayer(string layerName)
        {
            return layerName != null ? System.Array.IndexOf(names, layerName) : -1;
        }
    }
}
