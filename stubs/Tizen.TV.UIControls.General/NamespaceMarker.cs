// Stand-in for the TV UI controls' general namespace (Tizen.TV.UIControls.General). The parts only
// import it (no class of it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.TV.UIControls.General
{
    internal static class NamespaceMarker
    {
    }
}
