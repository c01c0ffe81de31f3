// Stand-in for DOTween's RotateMode: how a rotation tween reads its end value.
namespace DG.Tweening
{
    public enum RotateMode
    {
        /// <summary>The end value is added to the rotation, about the object's own axes.</summary>
        LocalAxisAdd,
    }
}
