// Stand-in for DOTween: only the namespaces DG and DG.Tweening, for `using` lines; nothing of it is used.
namespace DG.Tweening
{
    internal static class Placeholder { }
}
