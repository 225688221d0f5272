/*
 * Tracks a preload flag for the window. Hiding lowers the window, marks it invisible through the
 * BPI factory and sets isPreLoading. The next show call made while the flag is set clears it and
 * makes the window visible again.
 */
using System;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    public class WorkspaceUtil
    {
        public static Boolean isPreLoading = false;
        public static Boolean isFristLaunch = true;

        public static void WindowShowForPreLoading(String state)
        {
            // Shows the window only once per hide; a second call without a hide in between does
            // nothing.
            if (isPreLoading == true)
            {
                FSLogger.Debug(String.Format("{0} > ResourcePConScreen.isPreLoading : {1}", state, isPreLoading));
                isPreLoading = false;
                BPIFactory2.GetInstance().SetWindowVisible(true, false);
            }

        }

        public static void WindowHideForPreLoading()
        {
            FSLogger.Debug(String.Format("WindowHideForPreLoading isPreLoading : {0}", isPreLoading));
            isFristLaunch = false;
            isPreLoading = true;
            /* hide window. */
            Window.Instance.Lower();
            BPIFactory2.GetInstance().SetWindowVisible(false, false);
        }
    }
}
