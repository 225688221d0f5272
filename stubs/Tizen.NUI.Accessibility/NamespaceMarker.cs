// Stand-in for the UI toolkit's accessibility namespace (Tizen.NUI.Accessibility). The parts only
// import it (no class of it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.NUI.Accessibility
{
    internal static class NamespaceMarker
    {
    }
}
