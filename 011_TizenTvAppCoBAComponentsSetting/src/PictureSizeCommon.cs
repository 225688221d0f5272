/*
 * Static helpers for the picture-size setting. They choose an enable key from whichever media
 * player app is in the foreground and show the disable message when that key is off. They also
 * read the panel resolution type from system info. The resolution and wide-panel answers are kept
 * in nullable static fields, so system info is queried at most once after a successful read.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.System.Config;
using System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// SettingPictureSizeCommon
    /// </summary>
    public sealed class PictureSizeCommon
    {
        /// <summary>
        /// The getter casts the raw system-info integer straight to this enum, so these numbers
        /// must match the values it returns.
        /// </summary>
        public enum  ProductMRTResolutionType
        {
            FHD  = 0,
            UHD  = 1,
            HD   = 2,
            UHD_8K = 3,
            DQHD = 4,
            WQHD = 5,
            QHD    = 6,
            UHD_5K = 7,
        }
        private static readonly string PHOTO_PLAYER = "org.tizen-photo-player-tv";
        private static readonly string MYCONTENTS_PHOTO_PLAYER = "org.tizen.mycontent-photo-player-tv";
        /// <summary>
        /// Null until the first successful read, then reused.
        /// </summary>
        private static ProductMRTResolutionType? panelResolutionType = null;
        private static bool? isWidePanel = null;

        /// <summary>
        /// Returns true only when the checker answers and reports the current key as disabled,
        /// after showing the message. A failed lookup returns false, so the caller goes on.
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            bool flag = false;
            if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(GetEnableKey(), out flag) == false)
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            if (flag) return false;

            CompSettingCommon.ShowDisableMessage();
            return true;
        }

        public static bool IsMMPlayerForeground()
        {
            // The non-short-circuit | makes both foreground checks run, and log, on every call.
            return IsVPFG() | IsMyContentsVPFG();
        }

        public static bool IsVPFG()
        {
            bool isForeground = CommonApp.IsForeground("org.tizen.video-player-tv");
            FSLogger.DebugC("isVPFG: %s1", isForeground ? "T" : "F");
            return isForeground;
        }

        public static bool IsMyContentsVPFG()
        {
            bool isForeground = CommonApp.IsForeground("org.tizen.mycontent-video-player-tv");
            FSLogger.DebugC("isMyContentsVPFG: %s1", isForeground ? "T" : "F");
            return isForeground;
        }

        public static bool IsPPFG()
        {
            bool isForeground = CommonApp.IsForeground(PHOTO_PLAYER);
            FSLogger.DebugC("IsPPFG: %s1", isForeground ? "T" : "F");
            return isForeground;
        }

        public static bool IsMyContentsPPFG()
        {
            bool isForeground = CommonApp.IsForeground(MYCONTENTS_PHOTO_PLAYER);
            FSLogger.DebugC("isMyContentsPPFG: %s1", isForeground ? "T" : "F");
            return isForeground;
        }

        public static string GetEnableKey()
        {
            // Checked in a fixed order: video, mycontent video, photo, mycontent photo. The first
            // app in the foreground wins; with none, the generic picture-size menu id is used.
            if (IsVPFG())
            {
                return CompSettingEnableChecker.PICTURE_SIZE_VIDEO;
            }
            else if (IsMyContentsVPFG())
            {
                return CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_VIDEO;
            }
            else if (IsPPFG())
            {
                return CompSettingEnableChecker.PICTURE_SIZE_PHOTO;
            }
            else if (IsMyContentsPPFG())
            {
                return CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_PHOTO;
            }
            return CompSettingEnableChecker.PICTURE_SIZE_MENU_ID;
        }

        private static ProductMRTResolutionType PanelResolutionType
        {
            get
            {
                try
                {
                    // If the read throws, the field stays null and UHD is returned, so the read is
                    // tried again next time.
                    if (panelResolutionType == null)
                    {
                        panelResolutionType = (ProductMRTResolutionType)system_info.GetCustomInt("com.quavilor/featureconf/product.mrt_resolution_sel");
                    }
                    FSLogger.Error($"PanelResolutionType is {panelResolutionType}");
                    return (ProductMRTResolutionType)panelResolutionType;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                return ProductMRTResolutionType.UHD;
            }
        }

        public static bool IsPanelWideTV
        {
            get
            {
                if (isWidePanel == null)
                {
                    // Only DQHD and WQHD count as wide. The answer is cached even when it came
                    // from the UHD fallback, so a failed first read fixes it at false.
                    isWidePanel = (PanelResolutionType == ProductMRTResolutionType.DQHD
                        || PanelResolutionType == ProductMRTResolutionType.WQHD);
                }
                return (bool)isWidePanel;
            }
        }
    }
}
