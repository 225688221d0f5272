// Stand-in for the TV UI configuration's input namespace (Tizen.TV.UIFW.UIConfig.Input). The parts only import it (no class of
// it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.TV.UIFW.UIConfig.Input
{
    internal static class NamespaceMarker
    {
    }
}
