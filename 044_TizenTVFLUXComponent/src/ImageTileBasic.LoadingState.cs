using System;
using System.IO;

namespace Tizen.TV.FLUX.Component
{
    public partial class ImageTileBasic
    {
        /// <summary>
        /// The main image's loading ended (sender = the tile): Ready for a remote URL or a file
        /// that exists, Failed for a local file that does not; an empty URL loads nothing.
        /// </summary>
        public event EventHandler<ImageBox.LoadingStatusTypes> MainImageReceivedLoadingState;

        private void OnMainImageSet(string url)
        {
            if (string.IsNullOrEmpty(url) || MainImageReceivedLoadingState == null)
            {
                return;
            }
            bool remote = url.Contains("://", StringComparison.Ordinal) && !url.StartsWith("file://", StringComparison.Ordinal);
            string path = url.StartsWith("file://", StringComparison.Ordinal) ? url.Substring(7) : url;
            MainImageReceivedLoadingState(this, remote || File.Exists(path) ? ImageBox.LoadingStatusTypes.Ready : ImageBox.LoadingStatusTypes.Failed);
        }
    }
}
