// Stand-in for Unity's ParticleSystem component: nothing is emitted.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
    }
}
