using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>The size (pixels) of the image files the view plug-ins size their tiles by.</summary>
    public class SizeManager : Singleton<SizeManager>
    {
        private SizeManager()
        {
        }

        /// <summary>The image's width and height; 0 and 0 when there is no such file or its size cannot be read.</summary>
        public void GetImageSize(string path, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            Size2D size = ImageLoading.GetOriginalImageSize(path);
            width = size.Width;
            height = size.Height;
        }
    }
}
