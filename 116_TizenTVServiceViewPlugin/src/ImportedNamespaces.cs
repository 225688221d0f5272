// FLUX namespaces that the virtual-screen tile (VPVirtualScreenView) and the video tile's controller
// (HomeVideoController: Tizen.TV.FLUX.Component.VideoView) import and use no class of.
// Each holds only a marker so that the namespace exists for this assembly. They are declared here,
// not in FLUX (120, 044): there a namespace Tizen.TV.FLUX.Animation would hide NUI's Animation from
// FLUX's own classes (FluxAnimation derives from it), as Tizen.TV.FLUX.State would hide every State.
namespace Tizen.TV.FLUX.Animation
{
    internal static class NamespaceMarker
    {
    }
}

namespace Tizen.TV.FLUX.State
{
    internal static class NamespaceMarker
    {
    }
}

namespace Tizen.TV.FLUX.Component.VideoView
{
    internal static class NamespaceMarker
    {
    }
}
