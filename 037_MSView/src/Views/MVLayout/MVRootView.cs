/*
 * Root layout of the multiview UI on a given layer: transparent, clips children to its bounds, and
 * can take focus.
 */
using MSView.Common;
using MSView.Controls.System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Views.MVLayout
{
    public class MVRootView : RootLayout
    {
        public MVRootView(Layer layer) : base(layer,LayoutTypes.RelativeLayout)
        {
            Name = "[Root]";

            BackgroundColor = Tizen.NUI.Color.Transparent;
            ClippingMode = ClippingModeType.ClipToBoundingBox;
            Focusable = true;
        }

        /// <summary>
        /// Portrait swaps the maximum width and height, e.g. a W×H landscape area becomes H×W; any
        /// other rotation state uses landscape size.
        /// </summary>
        internal void UpdateRootLayoutSize(RotationState rotationState)
        {
            FSLogger.Error("UpdateRootLayoutSize rotationState:[" + rotationState + "]");

            if (rotationState == RotationState.Portrait)
            {
                UnitSize = new UnitSize(ResolutionConfig.MaximumUnitHeight, ResolutionConfig.MaximumUnitWidth);
            }
            else
            {
                UnitSize = new UnitSize(ResolutionConfig.MaximumUnitWidth, ResolutionConfig.MaximumUnitHeight);
            }
        }

    }
}
