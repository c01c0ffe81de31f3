// Stand-in for DOTween's easing names.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        /// <summary>DOTween's default ease.</summary>
        OutQuad,
    }
}
