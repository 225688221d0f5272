// Stand-in for the platform's notification namespace as some parts spell it
// (Tizen.Applications.Notification). The parts only import it (no class of it is called), so it
// holds nothing but this marker that makes it exist.
namespace Tizen.Applications.Notification
{
    internal static class NamespaceMarker
    {
    }
}
