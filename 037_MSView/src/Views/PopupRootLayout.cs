/*
 * Root layout for popups: a translucent backdrop that clips its children to its bounds, takes no
 * focus and centres its content with no gap between items.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MSView.Views
{
    internal class PopupRootLayout : RootLayout
    {
        /// <summary>A root that keeps its children where they are put (Absolute).</summary>
        public PopupRootLayout(Tizen.NUI.Layer layer) : this(layer, LayoutTypes.Absolute)
        {
        }

        /// <summary>
        /// The single-argument constructor passes Absolute here, so both constructors give the same
        /// styling.
        /// </summary>
        public PopupRootLayout(Tizen.NUI.Layer layer, LayoutTypes type) : base(layer, type)
        {
            Name = "PopupRootLayout";
            BackgroundColor = Utility.Hex2Color(0x131D22, 0.4f);
            ClippingMode = Tizen.NUI.ClippingModeType.ClipToBoundingBox;
            Focusable = false;
            LayoutParam.ItemGap = 0;
            LayoutParam.Priority = 1;
            LayoutParam.Align = Aligns.Center;
        }
    }
}
