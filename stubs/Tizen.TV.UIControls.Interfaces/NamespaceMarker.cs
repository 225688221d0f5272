// Stand-in for the TV UI controls' interfaces namespace (Tizen.TV.UIControls.Interfaces). The parts only import it (no class of
// it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.TV.UIControls.Interfaces
{
    internal static class NamespaceMarker
    {
    }
}
