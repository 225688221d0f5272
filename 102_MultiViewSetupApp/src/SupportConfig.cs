/*
 * Reads three product feature flags from system_info through GetCustomBoolean. Each flag is cached
 * in its own static nullable bool, so after a successful read the system is not queried again for
 * that flag. A failed read logs the error and returns false without caching, so the next access
 * tries again. IsSmartMonitorSupport is what GetDataSet uses to decide whether to drop the
 * picture-in-picture layouts.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace MultiViewSetupApp
{
    internal class SupportConfig
    {
        static readonly string VDFMS_SMART_MONITOR_SUPPORT = "com.quavilor/featureconf/product.smart_monitor_feature_support";
        static readonly string VDFMS_MLED_MULTIVIEW_SUPPORT = "com.quavilor/featureconf/4hdmi_multiview.support";
        static readonly string VDFMS_PRODUC_IS_GAME_SCREEN_MONITOR = "com.quavilor/featureconf/product.is_game_screen_monitor";


        /// <summary>
        /// null means the flag has not been read yet; each field is set only by a successful
        /// GetCustomBoolean call.
        /// </summary>
        static bool? isSmartMonitorSupport = null;
        static bool? isMLEDMultiviewSupport = null;
        static bool? isGameScreenMonitor = null;

        internal static bool IsSmartMonitorSupport
        {
            get
            {
                if (isSmartMonitorSupport == null)
                {
                    try
                    {
                        isSmartMonitorSupport = system_info.GetCustomBoolean(VDFMS_SMART_MONITOR_SUPPORT);
                    }
                    catch (System.Exception ex)
                    {
                        FSLogger.Error($"Fail to get '{VDFMS_SMART_MONITOR_SUPPORT}'. error {ex.Message}");
                        // Returning here leaves the field null, so the next access repeats the
                        // system_info query.
                        return false;
                    }
                }

                // This line is logged at error level on every access, whether the value was just
                // read or came from the cache.
                FSLogger.Error($"{VDFMS_SMART_MONITOR_SUPPORT} is {isSmartMonitorSupport}");

                return isSmartMonitorSupport.Value;
            }
        }

        internal static bool IsSupportMLEDMultiview
        {
            get
            {
                if (isMLEDMultiviewSupport == null)
                {
                    try
                    {
                        isMLEDMultiviewSupport = system_info.GetCustomBoolean(VDFMS_MLED_MULTIVIEW_SUPPORT);
                    }
                    catch (System.Exception ex)
                    {
                        FSLogger.Error($"Fail to get '{VDFMS_MLED_MULTIVIEW_SUPPORT}'. error {ex.Message}");
                        return false;
                    }
                }

                FSLogger.Error($"{VDFMS_MLED_MULTIVIEW_SUPPORT} is {isMLEDMultiviewSupport}");

                return isMLEDMultiviewSupport.Value;
            }
        }

        internal static bool IsGameScreenMonitor
        {
            get
            {
                if (isGameScreenMonitor == null)
                {
                    try
                    {
                        isGameScreenMonitor = system_info.GetCustomBoolean(VDFMS_PRODUC_IS_GAME_SCREEN_MONITOR);
										
                        // Unlike the other two flags, this one is logged only once, at debug
                        // level, right after a successful read; cached reads log nothing.
                        FSLogger.Debug($"{VDFMS_PRODUC_IS_GAME_SCREEN_MONITOR}:{isGameScreenMonitor} -> {isGameScreenMonitor}");

                    }
                    catch (System.Exception ex)
                    {
                        FSLogger.Error($"Fail to get '{VDFMS_PRODUC_IS_GAME_SCREEN_MONITOR}'. error {ex.Message}");
                        return false;
                    }
                }
                return isGameScreenMonitor.Value;
            }
        }
    }
}
