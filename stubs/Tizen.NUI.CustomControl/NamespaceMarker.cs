// Stand-in for the UI toolkit's custom control namespace (Tizen.NUI.CustomControl). The parts only import it (no class of
// it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.NUI.CustomControl
{
    internal static class NamespaceMarker
    {
    }
}
