// Stand-in for the TV media player namespace (Tizen.TV.Multimedia.MediaPlayer). The parts only import it (no class of
// it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.TV.Multimedia.MediaPlayer
{
    internal static class NamespaceMarker
    {
    }
}
