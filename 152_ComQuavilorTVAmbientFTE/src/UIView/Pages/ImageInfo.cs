/*
 * Holds an image box together with its image type and slideshow page index.
 */
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.AmbientFTE.UIView.Pages
{
    internal class ImageInfo
    {
        public ImageType ImageType { get; set; }

        public int IndexSlideshowPage { get; set; }

        public ImageBox ImageBox { get; set; }
    }
}
