// Stand-in for the UI toolkit's image view: the image's URL kept as set (nothing is loaded);
// `dump` shows it.
using Tizen.NUI;

namespace Tizen.NUI.BaseComponents
{
    public class ImageView : View
    {
        public ImageView()
        {
        }

        public ImageView(string url)
        {
            ResourceUrl = url;
        }

        public string ResourceUrl { get; set; } = "";
        public bool SynchronosLoading { get; set; }
        public bool BorderOnly { get; set; }
        public Rectangle Border { get; set; }
        public bool PreMultipliedAlpha { get; set; }

        public void SetImage(string url) => ResourceUrl = url;

        internal override string DumpDetails() => " image=\"" + ResourceUrl + "\"" + (BackgroundImage != null ? " bgimage=\"" + BackgroundImage + "\"" : "");
    }
}
