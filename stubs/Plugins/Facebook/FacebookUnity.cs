// Stand-in for the Facebook SDK for Unity: the game imports Facebook.Unity but calls Facebook only through its own
// FacebookHelper, so the namespace only has to exist.
namespace Facebook.Unity
{
    // Placeholder: a `using Facebook.Unity;` needs the namespace to hold at least one type.
    internal static class NamespacePlaceholder
    {
    }
}
