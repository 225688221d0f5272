// Stand-in for the UI toolkit's markup namespace (Tizen.NUI.Xaml). The parts only import it (no class of
// it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.NUI.Xaml
{
    internal static class NamespaceMarker
    {
    }
}
