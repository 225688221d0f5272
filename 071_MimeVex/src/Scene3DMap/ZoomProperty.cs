/*
 * Holds a zoom distance together with the viewport width and height.
 */
namespace MimeVex.Scene3DMap
{
    internal class ZoomProperty
    {
        public float Distance { get; set; }
        public float ViewPortHeight { get; set; }
        public float ViewPortWidth { get; set; }
    }
}
