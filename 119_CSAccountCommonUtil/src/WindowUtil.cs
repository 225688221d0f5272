/*
 * Registers remote-key grabs on the app window through TVWindow, so the listed keys are delivered
 * to this window. GrabKeyinOOBE grabs every key in GrabKeyList in shared-override mode; GrabKey
 * and UnGrabKey handle one key in exclusive or bottom-override mode; GrabDefaultKey and
 * UnGrabDefaultKey handle a fixed set of five keys. Releasing uses the same key and mode as the
 * grab, which is why each grab method has a matching release. A separate helper reports whether
 * the window is in a landscape orientation.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.Multimedia;

namespace CSAccount.Common_Util
{
    public class WindowUtil
    {
        /// <summary>
        /// Public and mutable, so any entries added before GrabKeyinOOBE runs are grabbed as well.
        /// </summary>
        public static List<string> GrabKeyList = new List<string> {
            "XF86SysMenu",
            "XF86Exit",
            "XF86Color",
            "XF86Home",
            "XF86More",
            "XF86ChannelGuide",
            "XF86LowerChannel",
            "XF86RaiseChannel",
            "XF86ChannelList",
            "XF86Search",
            "XF86EManual",
            "XF86BTPairingGuide",
            "XF86BTVoice",
            "XF86MultiView",
        };

        public static void GrabKeyinOOBE()
        {
            SSOLogger.Start();

            try
            {
                // An exception on one key ends the loop, so keys after it stay ungrabbed and the
                // error is only logged.
                foreach (string key in GrabKeyList)
                {
                    TVWindow.GrabKey(Window.Instance, key, TVKeyGrabModes.SharedOvr);
                }
            }
            catch (Exception ex)
            {
                SSOLogger.Err("GrabDefaultKey : " + ex.Message);
            }
        }

        public static void GrabKey(string key, bool isExclusive)
        {
            // Callers must pass the same flag to UnGrabKey, which maps it to the same mode.
            TVWindow.GrabKey(Window.Instance, key, isExclusive? TVKeyGrabModes.Exclusive : TVKeyGrabModes.OvrBottom);
        }

        public static void UnGrabKey(string key, bool isExclusive)
        {
            TVWindow.UnGrabKey(Window.Instance, key, isExclusive ? TVKeyGrabModes.Exclusive : TVKeyGrabModes.OvrBottom);
        }
        public static void GrabDefaultKey()
        {
            SSOLogger.Start();

            try
            {
                // A failure on any key skips the keys after it; the exception is only logged.
                TVWindow.GrabKey(Window.Instance, "XF86SysMenu", TVKeyGrabModes.OvrBottom);
                TVWindow.GrabKey(Window.Instance, "XF86Back", TVKeyGrabModes.OvrBottom);
                TVWindow.GrabKey(Window.Instance, "XF86Color", TVKeyGrabModes.OvrBottom);
                TVWindow.GrabKey(Window.Instance, "XF86Home", TVKeyGrabModes.OvrBottom);
                TVWindow.GrabKey(Window.Instance, "XF86More", TVKeyGrabModes.OvrBottom);
            }
            catch (Exception ex)
            {
                SSOLogger.Err("GrabDefaultKey : " + ex.Message);
            }
        }
        public static void UnGrabDefaultKey()
        {
            SSOLogger.Start();

            try
            {
                // Releases the same five keys in the same mode that GrabDefaultKey grabbed them
                // with.
                TVWindow.UnGrabKey(Window.Instance, "XF86SysMenu", TVKeyGrabModes.OvrBottom);
                TVWindow.UnGrabKey(Window.Instance, "XF86Back", TVKeyGrabModes.OvrBottom);
                TVWindow.UnGrabKey(Window.Instance, "XF86Color", TVKeyGrabModes.OvrBottom);
                TVWindow.UnGrabKey(Window.Instance, "XF86Home", TVKeyGrabModes.OvrBottom);
                TVWindow.UnGrabKey(Window.Instance, "XF86More", TVKeyGrabModes.OvrBottom);
            }
            catch (Exception ex)
            {
                SSOLogger.Err("UnGrabDefaultKey : " + ex.Message);
            }
        }

		/// <summary>
		/// to check whether the app screen is on landscape mode when browser is opened
		/// </summary>
		/// <returns>return true if landscape mode, else false</returns>
		public static bool IsLandScapeViewMode()
		{
			SSOLogger.Start();
			Tizen.NUI.Window.WindowOrientation current = Window.Instance.GetCurrentOrientation();
			SSOLogger.Info(current.ToString());
            // Both landscape and inverted landscape count as landscape; any other orientation
            // gives false.
            bool isLandScape = (current == Tizen.NUI.Window.WindowOrientation.Landscape || current == Tizen.NUI.Window.WindowOrientation.LandscapeInverse);
            SSOLogger.End($"IsLandScape: {isLandScape}");

			return isLandScape;
		}
	}
}
