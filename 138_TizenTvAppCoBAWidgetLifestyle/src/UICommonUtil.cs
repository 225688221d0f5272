/*
 * Gives the current window width and height in layout units, read again from Window.Instance on
 * every access, plus a folded sidebar width of 12 units.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Tizen.Tv.App.CoBA.Widget.Lifestyle
{
    internal class UICommonUtil
    {
        /// <summary>
        /// Window size of Tizen-web.
        /// </summary>
        public static int WINDOW_WIDTH
        {
            get
            {
                return TVWindow.GetWindowUnitSize(Window.Instance).Width;
            }
        }
        /// <summary>
        /// Like the width, this is not cached, so it follows any change in window size.
        /// </summary>
        public static int WINDOW_HEIGHT
        {
            get
            {
                return TVWindow.GetWindowUnitSize(Window.Instance).Height;
            }
        }

        /// <summary>
        /// Sidebar size of Tizen-web.
        /// </summary>
        public static int SIDEBAR_FOLDED_WIDTH = 12;
    }
}
