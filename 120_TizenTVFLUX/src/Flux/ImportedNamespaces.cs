// FLUX namespaces that the page plug-ins (130, 036) import and use no class of. Each holds only a
// marker so that the namespace exists for the importing assemblies. No Tizen.TV.FLUX.Action is
// declared: inside FLUX's own namespaces it would hide System.Action (058 names it bare).
namespace Tizen.TV.FLUX.UIModel
{
    internal static class NamespaceMarker
    {
    }
}

namespace Tizen.TV.FLUX.Motion
{
    internal static class NamespaceMarker
    {
    }
}

namespace Tizen.TV.FLUX.Model
{
    internal static class NamespaceMarker
    {
    }
}

namespace Tizen.TV.FLUX.Layout
{
    internal static class NamespaceMarker
    {
    }
}

namespace Tizen.TV.FLUX.Constant
{
    internal static class NamespaceMarker
    {
    }
}

namespace Tizen.TV.FLUX.Utility
{
    internal static class NamespaceMarker
    {
    }
}

namespace Tizen.TV.FLUX.ResourceValue
{
    internal static class NamespaceMarker
    {
    }
}
