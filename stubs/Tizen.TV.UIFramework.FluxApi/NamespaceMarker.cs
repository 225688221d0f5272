// Stand-in for the TV's UI framework API namespace (Tizen.TV.UIFramework.FluxApi). The parts only
// name it in a using alias (no class of it is called), so it holds nothing but this marker.
namespace Tizen.TV.UIFramework.FluxApi
{
    internal static class NamespaceMarker
    {
    }
}
