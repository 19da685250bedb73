// Stand-in for DOTween: the DG.Tweening.Core namespace.
namespace DG.Tweening.Core
{
    // Placeholder: the game has `using DG.Tweening.Core;` and uses nothing from it, but a using needs the
    // namespace to hold at least one type.
    internal static class NamespacePlaceholder
    {
    }
}
