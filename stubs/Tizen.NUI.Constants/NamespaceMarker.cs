// Stand-in for the UI toolkit's constants namespace (Tizen.NUI.Constants). The parts only import it (no class of
// it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.NUI.Constants
{
    internal static class NamespaceMarker
    {
    }
}
