// Stand-in for the UI toolkit's image view: the image's URL kept as set (nothing is loaded);
// `dump` shows it. A URL set counts as loaded: ResourceReady and ResourcesLoaded follow on the
// main loop, as the toolkit reports a load.
using System;
using StubHost;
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

        public enum LoadingStatusType
        {
            Preparing,
            Ready,
            Failed,
        }

        public class ResourceReadyEventArgs : EventArgs
        {
        }

        string resourceUrl = "";

        public string ResourceUrl
        {
            get => resourceUrl;
            set
            {
                resourceUrl = value ?? "";
                if (resourceUrl.Length > 0)
                {
                    Host.Loop.Post(() =>
                    {
                        if (!disposed && resourceUrl.Length > 0)
                        {
                            ResourceReady?.Invoke(this, new ResourceReadyEventArgs());
                            RaiseResourcesLoaded();
                        }
                    });
                }
            }
        }

        public event EventHandler<ResourceReadyEventArgs> ResourceReady;

        public LoadingStatusType LoadingStatus => resourceUrl.Length > 0 ? LoadingStatusType.Ready : LoadingStatusType.Preparing;

        internal override bool ResourceReadyNow() => LoadingStatus == LoadingStatusType.Ready;

        /// <summary>The part of the image shown (x, y, width, height as fractions of the image); kept.</summary>
        public RelativeVector4 PixelArea { get; set; } = new RelativeVector4(0, 0, 1, 1);
        /// <summary>The size the image is decoded to (kept; 0 = its own size).</summary>
        public int DesiredWidth { get; set; }
        public int DesiredHeight { get; set; }
        public bool SynchronosLoading { get; set; }
        public bool BorderOnly { get; set; }
        public Rectangle Border { get; set; }
        public bool PreMultipliedAlpha { get; set; }

        public void SetImage(string url) => ResourceUrl = url;

        internal override string DumpDetails() => " image=\"" + ResourceUrl + "\"" + (BackgroundImage != null ? " bgimage=\"" + BackgroundImage + "\"" : "");
    }
}
