/*
 * Gathers static checks used by the picture size menu: which media player app is in the
 * foreground, which enable key matches it, and whether the panel is an ultra-wide smart monitor.
 * GetEnableKey feeds ShowDisableInfomation, which asks CompSettingEnableChecker whether the menu
 * is dimmed for that key before showing the disabled message.
 */
using Tizen.Tv.App.CoBA.Components.Hotel;
using Tizen.Tv.App.FirstScreen.Hotel.Common.Config;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting {
    /// <summary>
    /// Common class for Picture Size Component.
    /// </summary>
    public sealed class PictureSizeCommon {

        /// <summary>
        /// App ID passed to CommonApp.IsForeground by IsPPFG; the MyContents variant below is used
        /// by IsMyContentsPPFG.
        /// </summary>
        private static readonly string PHOTO_PLAYER = "org.tizen-photo-player-tv";
        private static readonly string MYCONTENTS_PHOTO_PLAYER = "org.tizen.mycontent-photo-player-tv";

        /// <summary>
        /// Displays a popup indicating that menu is disabled.
        /// </summary>
        public static bool ShowDisableInfomation() {
            // Returns true only when the disabled message was shown. It returns false if the
            // checker call fails, or if the checker reports flagDim true, and in both cases no
            // message appears.
            var checker = Singleton<CompSettingEnableChecker>.GetInstance();

            if (!checker.FlagMenuEnable(GetEnableKey(), out bool flagDim)) {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            if (flagDim) {
                return false;
            }

            CompSettingCommon.ShowDisableMessage();

            return true;
        }

        /// <summary>
        /// Check if Media player app is foreground.
        /// </summary>
        public static bool IsMMPlayerForeground() {
            // Uses the non-short-circuit | so both checks run and both log, even when the first is
            // already true.
            return IsVPFG() | IsMyContentsVPFG();
        }

        /// <summary>
        /// Check if Video Player app is foreground.
        /// </summary>
        public static bool IsVPFG() {
            bool isVPFG = CommonApp.IsForeground("org.tizen.video-player-tv");
            FSLogger.DebugC("isVPFG: %s1", isVPFG ? "T" : "F");

            return isVPFG;
        }

        /// <summary>
        /// Check if MyContents Video Player app is foreground.
        /// </summary>
        public static bool IsMyContentsVPFG() {
            bool isMyContentsVPFG = CommonApp.IsForeground("org.tizen.mycontent-video-player-tv");
            FSLogger.DebugC("isMyContentsVPFG: %s1", isMyContentsVPFG ? "T" : "F");

            return isMyContentsVPFG;
        }

        /// <summary>
        /// Check if Photo Player app is foreground.
        /// </summary>
        public static bool IsPPFG() {
            bool isPPFG = CommonApp.IsForeground(PHOTO_PLAYER);
            FSLogger.DebugC("IsPPFG: %s1", isPPFG ? "T" : "F");

            return isPPFG;
        }

        /// <summary>
        /// Check if MyContents Photo Player app is foreground.
        /// </summary>
        public static bool IsMyContentsPPFG() {
            bool isMyContentsPPFG = CommonApp.IsForeground(MYCONTENTS_PHOTO_PLAYER);
            FSLogger.DebugC("isMyContentsPPFG: %s1", isMyContentsPPFG ? "T" : "F");

            return isMyContentsPPFG;
        }

        public static string GetEnableKey() {
            // Checks run in a fixed order and the first foreground app wins: if the video player
            // and the photo player were both foreground, the video key would be returned. With
            // none of the four players in front, the general picture size menu key is used.
            if (IsVPFG()) {
                return CompSettingEnableChecker.PICTURE_SIZE_VIDEO;
            } else if (IsMyContentsVPFG()) {
                return CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_VIDEO;
            } else if (IsPPFG()) {
                return CompSettingEnableChecker.PICTURE_SIZE_PHOTO;
            } else if (IsMyContentsPPFG()) {
                return CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_PHOTO;
            }

            return CompSettingEnableChecker.PICTURE_SIZE_MENU_ID;
        }

        /// <summary>
        /// Check if Ultra Wide Monitor supoted
        /// </summary>
        public static bool IsUltraWideMonitor() {
            FSLogger.DebugC("IsUltraWideMonitor");
            HotelConfigAdapter.GetInstance().GetConfigInt(HotelConfigAdapter.IntKey.PanelWidth, out int width);
            HotelConfigAdapter.GetInstance().GetConfigInt(HotelConfigAdapter.IntKey.PanelHeight, out int height);

            // Only two panel sizes count, and only on a smart monitor: 3440x1440 or 5120x1440
            // returns true, while 3840x2160, or any size on a device that is not a smart monitor,
            // returns false.
            if (FSSystemProperty.IsSmartMonitor && ((width == 3440 && height == 1440) || (width == 5120 && height == 1440))) {
                FSLogger.DebugC("UltraWideMonitor supported");
                return true;
            }
            return false;
        }
    }
}
