/*
 * Reads the game screen monitor feature flag from system info on first use and caches it in a
 * nullable static field for later reads.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace ViewPluginMVIcon.Utils
{
    class SupportConfig
    {
        static private bool? isGameScreenMonitor = null;
        private static readonly string VDFMS_PRODUC_IS_GAME_SCREEN_MONITOR = "com.quavilor/featureconf/product.is_game_screen_monitor";

        static internal bool IsGameScreenMonitor
        {
            get
            {
                // Only a successful read is cached; when the lookup throws, false is returned
                // without caching, so the next access tries again.
                if (isGameScreenMonitor == null)
                {
                    try
                    {
                        isGameScreenMonitor = Tizen.TV.System.Config.system_info.GetCustomBoolean(VDFMS_PRODUC_IS_GAME_SCREEN_MONITOR);
                        FSLogger.Debug($"{VDFMS_PRODUC_IS_GAME_SCREEN_MONITOR}:{isGameScreenMonitor} -> {isGameScreenMonitor}");
                    }
                    catch (System.Exception e)
                    {
                        FSLogger.Error("Fail to get '" + VDFMS_PRODUC_IS_GAME_SCREEN_MONITOR + "'. error " + e.Message);
                        return false;
                    }
                }
                return (bool)isGameScreenMonitor;
            }
        }
    }
}
