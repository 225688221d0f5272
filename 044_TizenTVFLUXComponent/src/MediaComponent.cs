using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A FLUX media component: a main content view (a video, e.g. a VideoCanvasView) over a
    /// thumbnail ("ThumbnailImage", AlternativeResourceURL) that shows while the main content does not.
    /// </summary>
    public partial class MediaComponent : Component
    {
        readonly ImageBox thumbnail = new ImageBox { Name = "ThumbnailImage" };
        FluxView mainContentView;
        bool mainContentShown;

        public MediaComponent() : this(null)
        {
        }

        public MediaComponent(string preset) : base(preset)
        {
            thumbnail.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            thumbnail.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            Add(thumbnail);
            RegisterElement("ThumbnailImage", thumbnail);
        }

        /// <summary>The image shown while the main content is not.</summary>
        public string AlternativeResourceURL
        {
            get => thumbnail.ResourceUrl;
            set => thumbnail.ResourceUrl = value;
        }

        /// <summary>The main content; a new one replaces (unparents) the one before and starts hidden.</summary>
        public FluxView MainContentView
        {
            get => mainContentView;
            set
            {
                if (mainContentView == value)
                {
                    return;
                }
                mainContentView?.Unparent();
                mainContentView = value;
                mainContentShown = false;
                thumbnail.Show();
                if (mainContentView != null)
                {
                    mainContentView.Unparent();
                    mainContentView.Size = Size;
                    mainContentView.Hide();
                    Add(mainContentView);
                }
            }
        }

        /// <summary>Shows the main content over the thumbnail.</summary>
        public void ShowMainContent()
        {
            if (mainContentView == null)
            {
                return;
            }
            mainContentShown = true;
            mainContentView.Size = Size;
            mainContentView.Show();
            mainContentView.RaiseToTop();
            thumbnail.Hide();
        }

        /// <summary>Shows the main content grown to the given width (units); the growth is not animated.</summary>
        public void ShowMainContentWithMorphing(int unitWidth)
        {
            ShowMainContent();
            if (mainContentView != null)
            {
                mainContentView.UnitSizeWidth = unitWidth;
            }
        }

        /// <summary>Hides the main content: the thumbnail shows again.</summary>
        public void HideMainContent()
        {
            mainContentShown = false;
            mainContentView?.Hide();
            thumbnail.Show();
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();
            thumbnail.Size = Size;
            if (mainContentView != null && mainContentShown)
            {
                mainContentView.SizeHeight = SizeHeight;
            }
        }
    }
}
