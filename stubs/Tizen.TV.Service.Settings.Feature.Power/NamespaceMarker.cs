// Stand-in for the TV settings' power feature namespace (Tizen.TV.Service.Settings.Feature.Power).
// The parts only import it (no class of it is called), so it holds nothing but this marker that
// makes it exist.
namespace Tizen.TV.Service.Settings.Feature.Power
{
    internal static class NamespaceMarker
    {
    }
}
