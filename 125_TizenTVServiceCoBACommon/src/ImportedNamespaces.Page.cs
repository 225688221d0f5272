// Namespaces that the page plug-in 130 imports and uses no class of: each holds only a marker so
// that the namespace exists for the importing assembly.
namespace Tizen.TV.Service.CoBA.Common.Extensions
{
    internal static class NamespaceMarker
    {
    }
}

namespace Tizen.TV.Service.Framework.Pattern
{
    internal static class NamespaceMarker
    {
    }
}
