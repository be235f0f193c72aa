// Stand-in for DOTween: FloorTransition imports DG.Tweening and uses none of it.
namespace DG.Tweening
{
    internal static class DOTween
    {
    }
}
