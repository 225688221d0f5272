// Stand-in for the sign-in service's OAuth2 API (Tizen.TV.Service.Sso.OAuth2). The parts only import it (no class of
// it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.TV.Service.Sso.OAuth2
{
    internal static class NamespaceMarker
    {
    }
}
