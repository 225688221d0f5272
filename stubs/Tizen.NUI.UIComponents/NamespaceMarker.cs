// Stand-in for the UI toolkit's legacy component namespace (Tizen.NUI.UIComponents). The parts only
// import it (no class of it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.NUI.UIComponents
{
    internal static class NamespaceMarker
    {
    }
}
