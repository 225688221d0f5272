using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX image: the image's URL with how it is scaled into the box, drawn by a toolkit image
    /// view that fills the box (the dump shows the URL there).
    /// </summary>
    public partial class ImageBox : Component
    {
        public enum ScaleTypes
        {
            FitXY,
            FitCenter,
            CenterCrop,
            Center,
            FitKeepRatio,
            Fit = FitKeepRatio,
            // The name the PC-on-screen presentation (045) uses.
            KeepAspectFit = FitKeepRatio,
            // The name the camera launcher (003) uses.
            ScaleToFill = FitXY,
            STRETCH_XY = FitXY,
            // Names the ambient walkthrough (152) uses.
            INSIDE = FitKeepRatio,
            Cover = CenterCrop,
            AutoCenter = Center,
            // Names the IoT apps (071, 087) use.
            CenterInside = FitKeepRatio,
            DiscardToFit = CenterCrop,
            Fill = FitXY,
            FitInside = FitKeepRatio,
            FitWidth = FitKeepRatio,
            Scale = FitXY,
            // The name the multi-view setup app (102) uses.
            FitHorizontal = FitKeepRatio,
            // Names the lifestyle plug-in (113) uses.
            FIT_WIDTH = FitKeepRatio,
            AspectFill = CenterCrop,
            AspectFit = FitKeepRatio,
            MarginFitInside = FitKeepRatio,
            // Names the contents browser plug-in (121) uses.
            ScaleToFillMaintainAspectRatio = CenterCrop,
            CENTER_INSIDE = FitKeepRatio,
            // The name the PC-on-screen plug-in (210) uses.
            FIT_CENTER = FitCenter,
            // names the art UI (067) uses
            FitCenterCrop,
            FitToBoxWithCropping,
            ScaleToFit,
        }

        public enum LoadingStatusTypes
        {
            Preparing,
            Ready,
            Failed,

            // Names the MyContents part (099) uses: LOADING/READY/ERROR are the states above;
            // UNKNOWN and LOAD_FINISHED are told apart from them in its switch.
            LOADING = Preparing,
            READY = Ready,
            ERROR = Failed,
            UNKNOWN,
            LOAD_FINISHED,
            // The name the ambient walkthrough (152) uses for a loaded image.
            Finished = Ready,
            // The name the contents browser plug-in (121) uses.
            Fail = Failed,
            // The contents browser widget's (112) name.
            Success = Ready
        }

        readonly ImageView image = new ImageView
        {
            WidthResizePolicy = ResizePolicyType.FillToParent,
            HeightResizePolicy = ResizePolicyType.FillToParent,
        };

        public ImageBox() : this((string)null)
        {
        }

        public ImageBox(string preset) : base(preset)
        {
            base.Add(image);
        }

        public string ResourceUrl
        {
            get => image.ResourceUrl;
            set
            {
                image.ResourceUrl = value ?? "";
                RaiseResourceReady();
            }
        }

        public ScaleTypes ScaleType { get; set; }

        public bool SynchronousLoading { get; set; }

        public LoadingStatusTypes LoadingStatus => string.IsNullOrEmpty(ResourceUrl) ? LoadingStatusTypes.Preparing : LoadingStatusTypes.Ready;

        public string AlphaMaskUrl { get; set; }

        public bool UseOverlayColor { get; set; }

        public string ThemeOverlayColorChip
        {
            get => ThemeColor["OverlayColor"].ColorChip;
            set => ThemeColor["OverlayColor"].ColorChip = value;
        }

        public string ThemeOverlayColorPreset
        {
            get => ThemeColor["OverlayColor"].ColorPreset;
            set => ThemeColor["OverlayColor"].ColorPreset = value;
        }

        /// <summary>The toolkit view that shows the image.</summary>
        internal ImageView ImageView => image;
    }
}
