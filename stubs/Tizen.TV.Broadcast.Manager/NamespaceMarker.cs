// Stand-in for the TV's broadcast manager namespace (Tizen.TV.Broadcast.Manager): the parts only
// import it (no class of it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.TV.Broadcast.Manager
{
    internal static class NamespaceMarker
    {
    }
}
