/*
 * Sizes a root layout to the window when it is built and again before every layout pass. It then
 * adds itself to the given layer and raises UpdateLayoutFinished after each pass.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The layout at the root of a FLUX screen: put on a layer, it takes the whole window.</summary>
    public partial class RootLayout : Layout
    {
        /// <summary>
        /// A root given only a layer uses absolute placement.
        /// </summary>
        public RootLayout(Layer layer) : this(layer, LayoutTypes.Absolute)
        {
        }

        public RootLayout(Layer layer, LayoutTypes layoutType) : base(layoutType)
        {
            FitWindow();
            // With a null layer the root is built and sized but left for the caller to attach.
            layer?.Add(this);
        }

        public RootLayout(Layer layer, LayoutTypes layoutType, bool enableRTL) : this(layer, layoutType)
        {
            // RTL is set after the chained constructor has already sized the root and added it to
            // the layer.
            LayoutParam.EnableRTL = enableRTL;
        }

        public override void UpdateLayout()
        {
            FitWindow();
            base.UpdateLayout();
            OnUpdateLayoutFinished();
        }

        void FitWindow()
        {
            var size = Window.Instance.WindowSize;
            // The size is assigned only when it differs, so passes at an unchanged window size
            // leave it alone.
            if (SizeWidth != size.Width || SizeHeight != size.Height)
            {
                Size = new Size(size.Width, size.Height, 0);
            }
        }
    }
}
