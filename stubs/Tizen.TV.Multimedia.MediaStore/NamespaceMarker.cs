// Stand-in for the TV media store namespace (Tizen.TV.Multimedia.MediaStore). The parts only import it (no class of
// it is called), so it holds nothing but this marker that makes it exist.
namespace Tizen.TV.Multimedia.MediaStore
{
    internal static class NamespaceMarker
    {
    }
}
