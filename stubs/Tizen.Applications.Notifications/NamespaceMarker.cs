// Stand-in for the platform's notification API (Tizen.Applications.Notifications). The parts only import it (no class of
// it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.Applications.Notifications
{
    internal static class NamespaceMarker
    {
    }
}
