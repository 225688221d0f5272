// Stand-in for the TV's connection API (Tizen.TV.Network.Connection). The parts only import it (no class of
// it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.TV.Network.Connection
{
    internal static class NamespaceMarker
    {
    }
}
