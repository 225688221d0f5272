using System;
using Tizen;
using Tizen.TV.System.Manager;

/// <summary>
/// Provide Aov APIs
/// </summary>
namespace VoiceMusic
{
    /// <summary>
    /// Offer APIs for AoT (Android On Tizen(2019 AI Talk feature)) Tv
    /// </summary>
    public class AotTvApi
    {
        /// <summary>
        /// Check if AoT mode is
        /// </summary>
        /// <returns>True if it is AoT mode</returns>
        public static bool IsAotTv()
        {
            bool bIsAotTv = false;
            string PathKeyName = "com.quavilor/featureconf/android_on_tizen.support";

            try
            {
                // A read failure logs a warning and reports not AoT.
                bIsAotTv = Tizen.TV.System.Config.system_info.GetCustomBoolean(PathKeyName);
            }
            catch (Exception)
            {
                Log.Warn(LogTag.TAG, "failed to read:" + PathKeyName);
            }

            Log.Info(LogTag.TAG, "bIsAotTv:" + bIsAotTv.ToString());
            return bIsAotTv;
        }
    }
}
