// Stand-in for the platform's media content database (Tizen.Content.MediaContent). The parts only import it (no class of
// it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.Content.MediaContent
{
    internal static class NamespaceMarker
    {
    }
}
