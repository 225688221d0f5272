// Stand-in for the TV UI configuration's feedback namespace (Tizen.TV.UIFW.UIConfig.Feedback). The parts only import it (no class of
// it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.TV.UIFW.UIConfig.Feedback
{
    internal static class NamespaceMarker
    {
    }
}
