// Stand-in for the sign-in service's exceptions (Tizen.TV.Service.Sso.Exception). The parts only import it (no class of
// it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.TV.Service.Sso.Exception
{
    internal static class NamespaceMarker
    {
    }
}
