// Stand-in for Unity's LayerMask: the names of Unity's built-in layers; a project's own layers are not defined here.
namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        /// <summary>The layer of that name, or -1 when no layer has it.</summary>
        public static int NameToLayer(string layerName)
        {
            return layerName == null ? -1 : System.Array.IndexOf(builtIn, layerName);
        }
    }
}
