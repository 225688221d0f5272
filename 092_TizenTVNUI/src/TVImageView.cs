using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>The TV's extras for an image view: showing an <see cref="ImageBuffer"/> instead of a file.</summary>
    public static class TVImageView
    {
        public static void SetImageBuffer(ImageView imageView, ImageBuffer imageBuffer)
        {
            if (imageView != null && imageBuffer != null)
            {
                imageView.ResourceUrl = imageBuffer.ImageUrl;
            }
        }
    }
}
