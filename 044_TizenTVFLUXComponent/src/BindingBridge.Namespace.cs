// The page plug-in 130 imports this FLUX namespace and uses no class of it: it holds only a marker
// so that the namespace exists for the importing assembly.
namespace Tizen.TV.FLUX.Component.BindingBridge
{
    internal static class NamespaceMarker
    {
    }
}
