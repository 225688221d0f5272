// Stand-in for the TV application framework's common namespace (Tizen.TV.Application.Common). The parts only import it (no class of
// it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.TV.Application.Common
{
    internal static class NamespaceMarker
    {
    }
}
