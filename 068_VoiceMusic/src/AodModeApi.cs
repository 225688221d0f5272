using Tizen;
using Tizen.Applications;

/// <summary>
/// Provide Aod mode APIs
/// </summary>
namespace VoiceMusic
{
    /// <summary>
    /// (Only for 2019 1Q models) Offer APIs for APIs for Aod(Always on Display) mode
    /// </summary>
    public class AodModeApi
    {
        /// <summary>
        /// Launch Aod mode
        /// </summary>
        public static void LaunchAod()
        {
            Log.Info(LogTag.TAG, "");
            // Aod mode is started through the same splash screen launch as ambient mode.
            AmbientModeApi.LaunchAmbientSplashScreen();
        }
    }
}
