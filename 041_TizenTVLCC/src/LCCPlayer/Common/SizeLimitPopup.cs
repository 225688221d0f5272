/*
 * Builds a white toast whose text carries the given image width and height, laid out for the
 * window's rotation. Angles 0 and 180 anchor it at the parent's bottom centre at full width. Any
 * other angle places it from its top-left corner, using the window size, at 85% of the width.
 */
using Tizen.TV.NUI;
using Tizen.NUI;
using Tizen.TV.LCC.Common;

namespace Tizen.TV.LCC.LCCPlayer.Common
{
    using Log = Tizen.TV.LCC.Common.Log;

    public class SizeLimitPopup : ToastPopup
    {
        private static readonly int width = 1086;
        private static readonly int height = 178;
        private static readonly int border = 45;
        /// <summary>
        /// Evaluates to 85 - 45 = 40, which is added to the height when lifting the popup.
        /// </summary>
        private static readonly int offset = (85) - border;
        private static readonly uint showTimeout = 5000;

        public uint ShowTimeout
        {
            get => showTimeout;
        }

        public SizeLimitPopup(int imgWidth, int imgHeight, int winRot) : base("C_PopupToast_White")
        {
            if (winRot == 0 || winRot == 180)
            {
                // With bottom-centre origin and pivot, this gives x = -(1086 / 2) = -543 and y =
                // -(178 + 40) = -218.
                base.Position2D = new Position2D(-(width / 2), -(height + offset));
                base.Size2D = new Size2D(width, height);
                ParentOrigin = Tizen.NUI.ParentOrigin.BottomCenter;
                PivotPoint = Tizen.NUI.PivotPoint.BottomCenter;
            }
            else
            {
                // 0.85 × 1086 truncates to 923; for example, a 1080×1920 window gives x = (1080 -
                // 923) / 2 = 78 and y = 1920 - 218 = 1702.
                var mod_width = (int)(0.85f * width);
                base.Position2D = new Position2D((Window.Instance.WindowSize.Width - mod_width) / 2, (Window.Instance.WindowSize.Height - (height + offset)));
                base.Size2D = new Size2D(mod_width, height);
                ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
                Log.E($"Window Size is {Window.Instance.WindowSize.Width}x{Window.Instance.WindowSize.Height}", "LCC");
                Log.E($"Position2D  is {Position2D.X}x{Position2D.Y}", "LCC");
            }

            // The resource string's format arguments are filled with the image width first, then
            // the height.
            base.Text = string.Format(LifestyleTextResource.TextResources.Resources.TV_SID_AMBIENT_MIX_CANOV_MAXIMUM_AVAIL_RESOLUTION_MSG, imgWidth, imgHeight);
        }
    }
}
